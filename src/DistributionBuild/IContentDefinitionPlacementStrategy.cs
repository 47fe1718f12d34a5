using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.DistributionBuild
{
    /// <summary>
    /// Computes the location named in a content definition. It is necessary to compute this location as the location indicated in the
    /// content definition is the subpage on which a content should appear in the content launcher. However, the structure of the launcher
    /// changes dramatically between LabVIEW-NXG 5.1 and LabVIEW-NXG 6.0 and are therefore necessary versioned strategies of computing the
    /// location.
    /// </summary>
    internal interface IContentDefinitionPlacementStrategy
    {
        /// <summary>
        /// Yields the destination relative path of each content definition file together with the
        /// subpage it describes.
        /// </summary>
        IEnumerable<(string DestinationRelativePath, ILauncherSubpage Subpage)> Compute(IDistribution distribution);
    }
}

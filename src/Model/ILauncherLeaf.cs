/*
 * A launcher tree leaf, which adds a destination relative path to the common content members.
 */
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    internal interface ILauncherLeaf : ILauncherContent
    {
        string DestinationRelativePath { get; set; }
    }
}

using System;
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model
{
    /// <summary>
    /// Interface for an element in the <see cref="ILauncherContent"/> tree.
    /// </summary>
    /// <remarks>
    /// We needed to create our own interfaces here because otherwise the NXG
    /// type Identifier will force all implementations using ILauncherContent
    /// to depend on NXG in some way; therefore, we need to map NXG values to
    /// plugin values.
    /// </remarks>
    internal interface ILauncherContent
    {
        /// <summary>
        /// For subpages, the identifier chooses the content definition file name suffix.
        /// </summary>
        Guid Identifier { get; }
        string DisplayName { get; set; }
        string Description { get; set; }
        bool UserCreated { get; set; }

        /// <summary>
        /// Descendants are reached through Children when the tree is pruned or visited.
        /// </summary>
        ICollection<ILauncherContent> Children { get; }

        ILauncherContent Clone(bool deep);

        void AcceptVisitor(ILauncherContentVisitor visitor);
    }
}

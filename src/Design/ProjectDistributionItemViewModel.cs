/*
 * Presents a distribution item as a list entry for the publishing dialog. Its display name is the
 * item's name without extension, and its tooltip is the item's destination relative path. Icon and
 * icon tooltip are computed by extension methods from the item's state each time they are read.
 * Instances come only from the Create factories, because the constructor is private; the factories
 * attach an IconHelper after construction. The one-argument factory uses the default icon helper.
 */
using System.Collections.Generic;
using System.Windows.Media;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Editor;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using NationalInstruments.PackageBuilder.Engine.Models;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Path = System.IO.Path;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal sealed class ProjectDistributionItemViewModel : ListItemViewModel, IProjectDistributionItemViewModel
    {
        public static ProjectDistributionItemViewModel Create(IDistributionItem projectDistributionItem)
        {
            return Create(projectDistributionItem, ListItemViewModelIcons.DefaultIconHelper);
        }

        public static ProjectDistributionItemViewModel Create(IDistributionItem projectDistributionItem, IconHelper iconHelper)
        {
            // IconHelper is assigned by the initializer after the constructor returns, so nothing
            // in the constructor may read Icon.
            return new ProjectDistributionItemViewModel(projectDistributionItem) { IconHelper = iconHelper };
        }

        private ProjectDistributionItemViewModel(IDistributionItem projectDistributionItem)
        {
            // A null item is rejected, so DistributionItem is never null on an instance built
            // here.
            Verifier.VerifyArgumentIsNotNull(projectDistributionItem, nameof(projectDistributionItem));

            DistributionItem = projectDistributionItem;
            // Fixed at construction: for example, an item named "Blink.vi" is displayed as
            // "Blink", and later renames are not reflected.
            DisplayName = NiLongPath.GetFileNameWithoutExtension(DistributionItem.Name);
        }

        public IDistributionItem DistributionItem { get; }

        public override string DisplayName { get; }

        public override string ToolTip
        {
            get { return DistributionItem.DestinationRelativePath; }
        }

        public IconHelper IconHelper { get; private set; }

        public override ImageSource Icon
        {
            // Recomputed on every read, so the icon tracks the item's current connection and
            // missing state.
            get { return this.GetIcon(); }
        }

        public override string IconToolTip
        {
            get { return this.GetToolTipForIcon(); }
        }

        public override bool CanDrop(IEnumerable<ListItemViewModel> draggedItems)
        {
            // These entries never accept a drop, whatever is dragged onto them.
            return false;
        }
    }
}

/*
 * View model for a launcher leaf, pairing the leaf with the distribution item it refers to. It
 * exposes an IconHelper and the distribution item, which the GetIcon and GetToolTipForIcon
 * extensions use to produce the icon and its tooltip.
 */
using NationalInstruments.PackageBuilder.Editor;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal sealed class LauncherLeafViewModel : LauncherContentViewModel, IProjectDistributionItemViewModel
    {
        /// <summary>
        /// Uses the shared default IconHelper; the other constructor lets a different helper be
        /// supplied.
        /// </summary>
        public LauncherLeafViewModel(ILauncherLeaf launcherLeaf, IDistributionItem distributionItem)
            : this(launcherLeaf, distributionItem, ListItemViewModelIcons.DefaultIconHelper)
        {
        }

        public LauncherLeafViewModel(ILauncherLeaf launcherLeaf, IDistributionItem distributionItem, IconHelper iconHelper)
            : base(launcherLeaf)
        {
            DistributionItem = distributionItem;
            IconHelper = iconHelper;
        }

        public IDistributionItem DistributionItem { get; private set; }

        public ILauncherLeaf LauncherLeaf => (ILauncherLeaf)LauncherContent;

        /// <summary>
        /// A leaf without an explicit display name shows its destination file name without the
        /// extension, so a path ending in Demo.vi shows as Demo.
        /// </summary>
        public override string DisplayName => LauncherContent.DisplayName ?? NiLongPath.GetFileNameWithoutExtension(LauncherLeaf.DestinationRelativePath);

        public IconHelper IconHelper { get; private set; }

        public override System.Windows.Media.ImageSource Icon => this.GetIcon();

        public override string IconToolTip => this.GetToolTipForIcon();

        /// <summary>
        /// Unlike categories, leaves can always be removed and dragged, whether or not they are
        /// user-created.
        /// </summary>
        public override bool SupportsRemove => true;

        public override bool SupportsDrag => true;
    }
}

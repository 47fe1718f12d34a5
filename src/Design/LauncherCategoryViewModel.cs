/*
 * View model for a launcher category. Its name and description can be edited, and the category can
 * be removed or dragged, only when the underlying content is user-created; it accepts drops of
 * project items or of other draggable launcher content.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal sealed class LauncherCategoryViewModel : LauncherContentViewModel
    {
        public LauncherCategoryViewModel(ILauncherCategory launcherCategory)
            : base(launcherCategory)
        {
        }

        public ILauncherCategory LauncherCategory => (ILauncherCategory)LauncherContent;

        /// <summary>
        /// The edit is ignored silently when SupportsEdit is false. After a rename, RefreshToolTip
        /// raises ToolTip for this node and all its descendants, because their paths include this
        /// name.
        /// </summary>
        public void SetDisplayName(string displayName)
        {
            if (SupportsEdit)
            {
                LauncherContent.DisplayName = displayName;
                OnPropertyChanged(nameof(DisplayName));
                RefreshToolTip();
            }
        }

        public void SetDescription(string description)
        {
            if (SupportsEdit)
            {
                LauncherContent.Description = description;
                OnPropertyChanged(nameof(Description));
            }
        }

        public override bool SupportsEdit => LauncherContent.UserCreated;

        public override bool SupportsRemove => LauncherContent.UserCreated;

        public override bool SupportsCategories => true;

        public override bool SupportsDrag => LauncherContent.UserCreated;

        /// <summary>
        /// Any project distribution item in the drag makes the drop valid. Otherwise there must be
        /// at least one dragged launcher item and all of them must be draggable. The category must
        /// not be dropped onto itself, and no ancestor of it may be in the drag, since that would
        /// move a node under its own descendant.
        /// </summary>
        public override bool CanDrop(IEnumerable<ListItemViewModel> draggedItems)
        {
            return draggedItems.OfType<ProjectDistributionItemViewModel>().Any()
                ? true
                : draggedItems.OfType<LauncherContentViewModel>().AllAndNotEmpty(i => i.SupportsDrag)
                && !draggedItems.Contains(this)
                && ParentNotIncludedInDrag(this, draggedItems.OfType<LauncherContentViewModel>());
        }
    }
}

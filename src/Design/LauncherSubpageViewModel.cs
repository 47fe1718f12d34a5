/*
 * View model for a launcher subpage that allows categories beneath it and accepts drops.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal sealed class LauncherSubpageViewModel : LauncherContentViewModel
    {
        public LauncherSubpageViewModel(ILauncherSubpage launcherContent)
            : base(launcherContent)
        {
        }

        public override bool SupportsCategories => true;

        /// <summary>
        /// Accepts any drag containing a project item, or a non-empty drag of launcher items that
        /// are all draggable. Unlike a category, it does not check whether its own ancestors are in
        /// the drag.
        /// </summary>
        public override bool CanDrop(IEnumerable<ListItemViewModel> draggedItems)
        {
            return draggedItems.OfType<ProjectDistributionItemViewModel>().Any()
                ? true
                : draggedItems.OfType<LauncherContentViewModel>().AllAndNotEmpty(i => i.SupportsDrag);
        }
    }
}

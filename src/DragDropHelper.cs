using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG
{
    // Helper class for drag-and-drop operations in Examples dialog
    // Example projects need to be in different Add-Ons app sub-folders, different drop targets (and possibly different files) are handled in this class
    internal sealed class DragDropHelper
    {
        private ITargetRootDirectoryMapper TargetRootDirectoryMapper { get; }

        public DragDropHelper(ITargetRootDirectoryMapper targetRootDirectoryMapper)
        {
            TargetRootDirectoryMapper = targetRootDirectoryMapper;
        }

        // Check whether the selected item(s) can be dropped at the specified destination
        public bool CanDropSourceItem(IDistribution distribution, string destinationPath, ISourceItem droppedItem, out string failureReason)
        {
            // Files may target only one Add-Ons root. A drop under a different Add-Ons root is
            // refused while another one already holds files. Non Add-Ons destinations are always
            // accepted.
            if (TargetRootDirectoryMapper.GetRootDirectoryOfLogicalName(destinationPath) is IAddonsTargetRootDirectory addonsTargetRootDirectory)
            {
                var (addonsTargetRootDirectoryWithFile, _) = distribution.GetFirstAddonsTargetRootDirectoryWithFiles(TargetRootDirectoryMapper);
                if (addonsTargetRootDirectoryWithFile is not null && !ReferenceEquals(addonsTargetRootDirectory, addonsTargetRootDirectoryWithFile))
                {
                    failureReason = LocalizedStrings.CannotDropReasonAnotherAddonsHasFiles.FormatUserText(droppedItem.AbsolutePath);
                    return false;
                }
            }

            failureReason = null;
            return true;
        }

        // Most cases, filtering of dropped items is not performed (return all dropped items)
        public IEnumerable<IDistributionItem> FilterDrop(IDistribution distribution, IDistributionItem targetItem, IEnumerable<IDistributionItem> droppedItems, out IEnumerable<string> failureReasons)
        {
            // Unlike CanDropSourceItem, a drop to another Add-Ons root is allowed when every file
            // under the current root is among the dropped items, so everything moves together.
            if (TargetRootDirectoryMapper.GetRootDirectoryOfLogicalName(targetItem.DestinationRelativePath) is IAddonsTargetRootDirectory addonsTargetRootDirectory)
            {
                var (addonsTargetRootDirectoryWithFile, distributionItemsWithFile) = distribution.GetFirstAddonsTargetRootDirectoryWithFiles(TargetRootDirectoryMapper);
                if (addonsTargetRootDirectoryWithFile is not null
                    && !ReferenceEquals(addonsTargetRootDirectory, addonsTargetRootDirectoryWithFile)
                    && distributionItemsWithFile.Any(item => !IsItemInDroppedItems(item, droppedItems)))
                {
                    // On rejection, every dropped item gets a reason and none is kept. The reasons
                    // are lazy and rebuilt on each enumeration.
                    failureReasons = droppedItems.Select(item => LocalizedStrings.CannotDropReasonAnotherAddonsHasFiles.FormatUserText(item.DestinationRelativePath));
                    return Enumerable.Empty<IDistributionItem>();
                }
            }

            failureReasons = Enumerable.Empty<string>();
            return droppedItems;
        }

        /// <summary>
        /// Prefix match: an item counts as dropped when it lies at or below a dropped item's
        /// destination, so dropping a folder covers its contents.
        /// </summary>
        private static bool IsItemInDroppedItems(IDistributionItem item, IEnumerable<IDistributionItem> droppedItems)
        {
            // If item exists we should allow assigning to different target path
            return droppedItems.Any(droppedItem => item.DestinationRelativePath.PathStartsWith(droppedItem.DestinationRelativePath));
        }
    }
}

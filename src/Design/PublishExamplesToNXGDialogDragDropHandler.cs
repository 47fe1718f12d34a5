using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.DragDrop;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    /// <remarks>
    /// This purpose of this class is to consolidate the logic related to providing drag and drop support for
    /// items in the Publish Examples to NXG dialog. Due to the multitude of target lists and item types involved
    /// we decided to consolidate these methods here to make it easier to keep track of them.
    /// </remarks>
    internal class PublishExamplesToNXGDialogDragDropHandler
    {
        public PublishExamplesToNXGDialogDragDropHandler(PublishExamplesToNXGDialogViewModel viewModel)
        {
            PublishExamplesToNXGDialogViewModel = viewModel;
        }

        public PublishExamplesToNXGDialogViewModel PublishExamplesToNXGDialogViewModel { get; }

        /// <summary>
        /// A null target always gives false. This is also why OnDrop can use its target without a
        /// null check.
        /// </summary>
        public bool CanDrop(ListItemViewModel dropTarget, IEnumerable<ListItemViewModel> draggedItems, DropPosition dropPosition)
        {
            // we only do drop on usage for now, i.e a project can only put a file/project in a category/into a project
            // but not in between. Therefore, we simply check for the drop position and the drop target.
            return dropPosition == DropPosition.Inside && dropTarget?.CanDrop(draggedItems) == true;
        }

        /// <summary>
        /// The drop runs first, so the selection looks up items as they exist after the drop.
        /// </summary>
        public void OnDrop(ListItemViewModel dropTarget, IEnumerable<ListItemViewModel> draggedItems)
        {
            dropTarget.OnDrop(draggedItems);

            SelectItemsOnDrop(draggedItems);
        }

        /// <summary>
        /// When we drop project items on a category in the LauncherContent tree we want to select the category.
        /// When we drop a project on a launcher content tree they are removed and added as new items again.
        /// This handler finds the newly added items and makes sure to select them after the drop operation.
        /// </summary>
        private void SelectItemsOnDrop(IEnumerable<ListItemViewModel> draggedItems)
        {
            // Dragged tree items are selected as they are. Only when none were dragged are project
            // items mapped to their launcher leaves.
            var newTreeItems = draggedItems.OfType<LauncherContentViewModel>();

            if (!newTreeItems.Any())
            {
                // Projects with no matching leaf are dropped from the selection instead of
                // selecting null.
                newTreeItems = draggedItems.OfType<ProjectDistributionItemViewModel>()
                    .Select(FindLauncherLeafViewModel)
                    .Where(leaf => leaf != null);
            }

            // ToArray evaluates the lazy lookup once. Later tree changes do not alter the
            // selection.
            PublishExamplesToNXGDialogViewModel.SelectLauncherContentsOnly(newTreeItems.ToArray());
        }

        /// <summary>
        /// Leaves are matched by their DistributionItem, not by view model identity. The view
        /// models are recreated during the drop.
        /// </summary>
        private LauncherLeafViewModel FindLauncherLeafViewModel(ProjectDistributionItemViewModel projectItem)
        {
            return PublishExamplesToNXGDialogViewModel.LauncherContentViewModels.OfType<LauncherLeafViewModel>()
                 .FirstOrDefault(l => l.DistributionItem == projectItem.DistributionItem);
        }

        public ListItemViewModel GetDropTarget(DragEventArgsBase e) => e.TargetRecord as ListItemViewModel;

        public IEnumerable<ListItemViewModel> GetDraggedItems(DragEventArgsBase e) => e.Records.OfType<ListItemViewModel>();

        public IEnumerable<LauncherContentViewModel> GetDraggedItems(StartRecordDragEventArgs e) => e.Records.OfType<LauncherContentViewModel>();
    }
}

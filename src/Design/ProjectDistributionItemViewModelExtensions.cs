/*
 * Chooses the icon and the icon tooltip for a project item view model from the state of its
 * distribution item. A missing, disconnected or unresolved item gets the warning icon, and any
 * other item gets its document icon from the view model's IconHelper. The tooltip explains only
 * the null-item and disconnected cases.
 */
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Editor;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design;
using System.Windows.Media;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal static class ProjectDistributionItemViewModelExtensions
    {
        public static ImageSource GetIcon(this IProjectDistributionItemViewModel viewModel)
        {
            var item = viewModel.DistributionItem;
            // The checks short-circuit left to right, so SourceItem.IsMissing is read only after
            // item and SourceItem are known to be non-null.
            if (item == null || !item.Connected || item.SourceItem == null || item.SourceItem.IsMissing)
            {
                return ListItemViewModelIcons.WarningIcon;
            }

            return viewModel.IconHelper.GetIconForDocument(item).ImageSource;
        }

        public static string GetToolTipForIcon(this IProjectDistributionItemViewModel viewModel)
        {
            if (viewModel.DistributionItem == null)
            {
                return LocalizedStrings.PublishExamplesToNXGDialog_CannotFindProjectInAddonsDirectory;
            }
            else if (!viewModel.DistributionItem.Connected)
            {
                return LocalizedStrings.PublishExamplesToNXGDialog_CannotFindProjectOnDisk;
            }

            // A connected item gets no icon tooltip.
            return null;
        }
    }
}

/*
 * Decides whether the publish-examples dialog may open for a distribution and, if so, builds it
 * through an injected factory and shows it. Three checks run in order: the distribution needs an
 * addons target root directory with files, that directory's product version must not be below the
 * plugin minimum, and the application must hold a versioned reference for that version. The first
 * failing check shows a warning and returns. Only when all three pass are the project items handed
 * to the dialog.
 */
using System;
using System.Globalization;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using NationalInstruments.NIProduct.Integration.Interfaces;
using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal class PublishExamplesToNXGPresenter : IPublishExamplesToNXGPresenter
    {
        private readonly ILabVIEWNXGApplication _application;
        private readonly ITargetRootDirectoryMapper _targetRootDirectoryMapper;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Factory delegate that receives the project items, the option value and the product
        /// version, and returns a dialog ready to show.
        /// </summary>
        private readonly PublishExamplesToNXGDialog.Factory _publishDialogFactory;

        public PublishExamplesToNXGPresenter(
            ILabVIEWNXGApplication application,
            ITargetRootDirectoryMapper targetRootDirectoryMapper,
            IMessageBoxService messageBoxService,
            PublishExamplesToNXGDialog.Factory publishDialogFactory)
        {
            _application = application;
            _targetRootDirectoryMapper = targetRootDirectoryMapper;
            _messageBoxService = messageBoxService;
            _publishDialogFactory = publishDialogFactory;
        }

        public void ShowPublishExamplesToNXGDialog(ILauncherContentConfigurationOptionValue launcherContentConfigurationOptionValue, IDistribution distribution)
        {
            // We support showing the example launcher for distributions that target an AddonsTargetRoot.
            // If there is no AddonsTargetRoot with distribution items, we show a warning.
            var (addonsTargetRootDirectory, projectItems) = distribution.GetFirstAddonsTargetRootDirectoryWithFiles(_targetRootDirectoryMapper);
            if (addonsTargetRootDirectory == null)
            {
                ShowWarningMessageBox(LocalizedStrings.PublishExamplesToNXGPresenter_NoProjectInAddonsTargetRoot);
                return;
            }

            // Version comparison: if the directory reports 1.0 and the minimum is higher, the
            // warning shows that 1.0.
            if (addonsTargetRootDirectory.ProductVersion < Plugin.PublishExampleMinimumSupportedVersion)
            {
                ShowWarningMessageBox(string.Format(CultureInfo.CurrentCulture,
                    LocalizedStrings.PublishExamplesToNXGPresenter_AddonVersionOlderThanMinimumSupportedVersion,
                    addonsTargetRootDirectory.ProductVersion));
                return;
            }

            // Only the presence of a dictionary entry is tested; the Lazy value is not read here,
            // so nothing is created yet.
            if (GetLVNXGApplicationForAddons(addonsTargetRootDirectory) == null)
            {
                ShowWarningMessageBox(string.Format(CultureInfo.CurrentCulture,
                    LocalizedStrings.PublishExamplesToNXGPresenter_ComServerCouldNotBeActivated,
                    addonsTargetRootDirectory.ProductVersion));
                return;
            }

            // Keeps only the items that are projects; the query is deferred until the dialog
            // enumerates it.
            var targetSpecificItems = projectItems.Where(f => f.IsProject());
            _publishDialogFactory(targetSpecificItems, launcherContentConfigurationOptionValue, addonsTargetRootDirectory.ProductVersion).ShowDialog();
        }

        private Lazy<ILVNXGApplication> GetLVNXGApplicationForAddons(IAddonsTargetRootDirectory addonsTargetRootDirectory)
        {
            // TryGetValue leaves appRef null when no entry exists for this version, so its bool
            // result is not needed.
            _application.VersionedAppReferences.TryGetValue(addonsTargetRootDirectory.ProductVersion, out var appRef);

            return appRef;
        }

        private void ShowWarningMessageBox(string messageBoxText)
        {
            // Every warning shares the dialog title, a single OK button and the warning icon.
            _messageBoxService.ShowMessage(messageBoxText, LocalizedStrings.PublishExamplesToNXGDialog_Title, MessageButton.OK, MessageIcon.Warning);
        }
    }
}

/*
 * Hosts the dialog that places project items into an example launcher tree of categories. The
 * constructor checks its dependencies and builds the view model from the available items, the
 * configuration option value and a content provider created for the product version. It also wires
 * three commands to the toolbar and to the first input binding. After load, the view model fetches
 * launcher content asynchronously; if that fails, the error is logged, a message is shown and the
 * dialog closes with false. Grid drag events go to a drag-drop handler, and view model focus and
 * initialization changes drive tree selection and column fitting. Save writes the result through
 * the view model's OnSave.
 */
using System.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Data.TreeList;
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using NationalInstruments.PackageBuilder.Editor;
using NationalInstruments.PackageBuilder.Engine;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    /// <summary>
    /// Interaction logic for PublishExamplesToNXGDialog.xaml
    /// </summary>
    internal partial class PublishExamplesToNXGDialog : Window, IPublishExamplesToNXGDialog
    {
        /// <summary>
        /// Kept only for the error path of InitializeAsync, which formats the message with the
        /// version, logs it and shows it.
        /// </summary>
        private readonly IMessageBoxService _messageBoxService = null;
        private readonly Version _productVersion = null;
        private readonly ILogger _logger = null;
        /// <summary>
        /// Set while a background column-fit pass is queued, so a burst of node changes is
        /// coalesced into one pass.
        /// </summary>
        private bool _bestFitColumnsInProgress = false;
        /// <summary>
        /// Null until AddCommands runs at the end of the constructor.
        /// </summary>
        public ICommand NewCategory;
        public ICommand EditCategory;
        public ICommand RemoveContent;

        public PublishExamplesToNXGDialog(IEnumerable<IDistributionItem> availableProjectItems,
                                          ILauncherContentConfigurationOptionValue configurationOptionValue,
                                          Version productVersion,
                                          LauncherContentProvider.Factory launcherContentProviderFactory,
                                          IMessageBoxService messageBoxService, ILogger logger)
        {
            Verifier.VerifyArgumentIsNotNull(availableProjectItems, nameof(availableProjectItems));
            Verifier.VerifyArgumentIsNotNull(configurationOptionValue, nameof(configurationOptionValue));
            Verifier.VerifyArgumentIsNotNull(productVersion, nameof(productVersion));
            Verifier.VerifyArgumentIsNotNull(launcherContentProviderFactory, nameof(launcherContentProviderFactory));
            Verifier.VerifyArgumentIsNotNull(messageBoxService, nameof(messageBoxService));
            Verifier.VerifyArgumentIsNotNull(logger, nameof(logger));

            _productVersion = productVersion;
            _messageBoxService = messageBoxService;
            _logger = logger;

            ThemeManager.SetTheme(this, Theme.FindTheme("PackageBuilderTheme"));
            // A static setting, so it applies to every DevExpress data control in the process, not
            // just this dialog's grids.
            DataControlBase.AllowInfiniteGridSize = true;
            // Must run before AddCommands, which reads PublishExamplesBarManager and InputBindings
            // created from the XAML.
            InitializeComponent();
            Owner = System.Windows.Application.Current.MainWindow;

            // The content provider is created for the product version passed in, and the view
            // model keeps it for the later asynchronous fetch.
            PublishExamplesToNXGDialogViewModel = new PublishExamplesToNXGDialogViewModel(availableProjectItems, configurationOptionValue, launcherContentProviderFactory.Invoke(productVersion));

            DataContext = PublishExamplesToNXGDialogViewModel;
            DragDropHandler = new PublishExamplesToNXGDialogDragDropHandler(PublishExamplesToNXGDialogViewModel);
            // Subscribing here, before the Loaded handler starts initialization, ensures the
            // IsInitializing change at the end of loading is seen.
            PublishExamplesToNXGDialogViewModel.PropertyChanged += this.OnViewModelPropertyChanged;

            AddCommands();
        }

        public PublishExamplesToNXGDialogViewModel PublishExamplesToNXGDialogViewModel { get; }

        internal PublishExamplesToNXGDialogDragDropHandler DragDropHandler { get; }

        private void AddCommands()
        {
            // Each CanExecute delegate reads the view model anew, so button enablement follows the
            // current selection whenever WPF re-queries.
            NewCategory = new Command(() => { return PublishExamplesToNXGDialogViewModel.CanCreateNewCategory;}, ExecuteNewCategory);
            EditCategory = new Command(() => { return PublishExamplesToNXGDialogViewModel.CanEditCategory; }, ExecuteEditCategory);
            RemoveContent = new Command(() => { return PublishExamplesToNXGDialogViewModel.CanRemoveContents; }, () => { PublishExamplesToNXGDialogViewModel.RemoveSelectedContents(); });
            (PublishExamplesBarManager.Items[0] as BarButtonItem).Command = NewCategory;
            (PublishExamplesBarManager.Items[1] as BarButtonItem).Command = EditCategory;
            (PublishExamplesBarManager.Items[2] as BarButtonItem).Command = RemoveContent;

            // The first window input binding triggers removal; its key gesture comes from the
            // XAML.
            InputBindings[0].Command = RemoveContent;
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            NativeWindowMethods.SetMinimizeWindowEnabledState(this, false);
            NativeWindowMethods.SetMaximizeWindowEnabledState(this, false);

            // The project list starts with no selection.
            ProjectListControl.UnselectAll();
            // Any node change in the project list schedules a column fit.
            ProjectListControl.View.NodeChanged += OnProjectListNodeChanged;

            // Rows whose parent key equals Guid.Empty are shown as top-level nodes of the launcher
            // tree.
            LauncherTreeListControl.View.RootValue = Guid.Empty;
            // Grid focus changes are pushed into the view model.
            LauncherTreeListControl.CurrentItemChanged += OnLauncherTreeListCurrentItemChanged;
        }

        /// <inheritdoc/>
        protected override void OnInitialized(EventArgs e)
        {
            // Hooking Loaded here, before the base call, makes the load handler run once the
            // window is first shown.
            Loaded += HandleLoaded;
            base.OnInitialized(e);
        }
        #region Event handlers
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // One-shot: the load work must not repeat if Loaded is raised again.
            Loaded -= HandleLoaded;
            // The task is not awaited; InitializeAsync catches its own exceptions, so none escape
            // unobserved.
            var _ = InitializeAsync();
            // This fits only the project list; the launcher tree is fitted later, once loading
            // ends.
            ProjectListControl.View.BestFitColumns();

        }

        private async Task InitializeAsync()
        {
            try
            {
                // Resuming on the UI thread lets the catch block use DialogResult and the message
                // box.
                await PublishExamplesToNXGDialogViewModel.InitializeAsync().ConfigureAwait(true);
            }
            catch (Exception e)
            {
                // A failure is reported only while the dialog has no result yet, that is, while it
                // has not been saved or already closed with an error.
                if (!DialogResult.HasValue)
                {
                    var message = string.Format(CultureInfo.CurrentCulture, LocalizedStrings.PublishExamplesToNXGDialog_ComServerRetrievingCategoryErrorMessage, _productVersion);
                    // The log entry gets error code -1 and carries the exception.
                    _logger.Error(message, Operation.PublishExamples, Duration.Transient, -1, nameof(PublishExamplesToNXGDialog), null, e);
                    _messageBoxService.ShowMessage(message + "\n\nAdditional information can be found in the Output pane.",
                        LocalizedStrings.PublishExamplesToNXGDialog_Title, MessageButton.OK,
                        MessageIcon.Error);
                    // Setting DialogResult on the modal window ends it, so ShowDialog returns
                    // false to the caller.
                    DialogResult = false;
                }
            }
        }

        private void OnSaveButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            // OnSave writes the pruned merged launcher content into the configuration option
            // value.
            PublishExamplesToNXGDialogViewModel.OnSave();
            this.Close();
        }

        private void OnTreeListControlPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Shared by the tree list controls; senders of other types are ignored.
            TreeListControl treeListControl = sender as TreeListControl;
            if (treeListControl != null)
            {
                // if the element the user clicked on isn't part of a row or otherwise
                // a scrollbar, clear the current selection
                var originalPlatformElement = e.GetOriginalSource();
                // Walks up from the clicked element inside this control to find the row or scroll
                // bar it belongs to.
                var hitRow = originalPlatformElement.GetParentOfType<RowControl>(treeListControl);
                var scrollbar = originalPlatformElement.GetParentOfType<ScrollBar>(treeListControl);
                if (hitRow == null && scrollbar == null)
                {
                    treeListControl.UnselectAll();
                }
            }
        }

        private void OnTreeListRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request as handled stops the tree from scrolling automatically to bring
            // a focused element into view.
            e.Handled = true;
        }

        // Listen to changes to property of PublishExamplesToNXGDialogViewModel
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other view model properties are ignored here.
            switch (e.PropertyName)
            {
                case nameof(PublishExamplesToNXGDialogViewModel.FocusedLauncherContentViewModel):
                    // This pushes focus into the grid; the grid's CurrentItemChanged then calls
                    // SetFocus with notify false, so the change does not echo back.
                    LauncherTreeListControl.CurrentItem = PublishExamplesToNXGDialogViewModel.FocusedLauncherContentViewModel;
                    break;
                case nameof(PublishExamplesToNXGDialogViewModel.IsInitializing):
                    // Runs when loading ends, successfully or not, because the view model clears
                    // IsInitializing in a finally block.
                    if (!PublishExamplesToNXGDialogViewModel.IsInitializing)
                    {
                        LauncherTreeListControl.View.BestFitColumns();
                        LauncherTreeListControl.View.ExpandAllNodes();
                        LauncherTreeListControl.UnselectAll();
                        // Subscribing only after the initial fill means populating the tree does
                        // not schedule per-node column fits.
                        LauncherTreeListControl.View.NodeChanged += OnLauncherTreeListNodeChanged;
                    }
                    break;
            }

        }

        private void OnLauncherTreeListNodeChanged(object sender, TreeListNodeChangedEventArgs e)
        {
            // Expanding the parent keeps a newly added child, such as a new subcategory, visible.
            if (e.ChangeType == NodeChangeType.Add && e.Node.ParentNode != null)
            {
                e.Node.ParentNode.IsExpanded = true;
            }
            // Only structural and expand/collapse changes affect column widths; other change types
            // are ignored.
            if (e.ChangeType == NodeChangeType.Add || e.ChangeType == NodeChangeType.Remove ||
                e.ChangeType == NodeChangeType.Expand || e.ChangeType == NodeChangeType.Collapse)
            {
                BestFitColumns();
            }
        }

        private void OnProjectListNodeChanged(object sender, TreeListNodeChangedEventArgs e)
        {
            // Every project list node change schedules a fit, but BestFitColumns coalesces them.
            BestFitColumns();
        }

        private void OnLauncherTreeListCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A current item that is not a LauncherContentViewModel becomes a null focus; notify
            // false keeps this from being pushed back into the grid.
            PublishExamplesToNXGDialogViewModel.SetFocus(e.NewItem as LauncherContentViewModel, false);
        }
        #endregion

        private void BestFitColumns()
        {
            // A pass is already queued and will fit the columns once more changes have settled.
            if (_bestFitColumnsInProgress)
            {
                return;
            }

            _bestFitColumnsInProgress = true;

            // Background priority runs the fit after pending layout and input work, so widths
            // reflect the final rows; clearing the flag inside the callback lets the next change
            // queue a new pass.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                ProjectListControl.View.BestFitColumns();
                LauncherTreeListControl.View.BestFitColumns();
                _bestFitColumnsInProgress = false;
            }));
        }

        #region Drag/drop
        // Drop or move in DEV
        private void OnDragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            var definitiveDropTarget = DragDropHandler.GetDropTarget(e);
            var draggedItems = DragDropHandler.GetDraggedItems(e);
            bool isDropPossible = DragDropHandler.CanDrop(definitiveDropTarget, draggedItems, e.DropPosition);
            // Move is shown when the handler accepts the drop, otherwise None; marking the event
            // as handled keeps the grid's default drag processing out.
            e.Effects = isDropPossible ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        // Drop or move in DEV
        private void OnDropRecord(object sender, DropRecordEventArgs e)
        {
            var definitiveDropTarget = DragDropHandler.GetDropTarget(e);
            var draggedItems = DragDropHandler.GetDraggedItems(e);
            // The drag-drop handler performs the move itself; the dialog only resolves the target
            // and the dragged items.
            DragDropHandler.OnDrop(definitiveDropTarget, draggedItems);
            e.Handled = true;
        }

        // start dragging
        private void OnStartRecordDrag(object sender, StartRecordDragEventArgs e)
        {
            var items = DragDropHandler.GetDraggedItems(e);
            // Drag starts only if every dragged item supports dragging.
            e.AllowDrag = items.All(i => i.SupportsDrag);
            e.Handled = true;
        }

        private void OnNewCategoryButtonClick(object sender, RoutedEventArgs e)
        {
            // Runs the same action as the toolbar's new-category command.
            NewCategory.Execute(null);
        }
        #endregion

        #region Category management
        internal void ExecuteNewCategory()
        {
            // The initializer runs after the NewCategoryDialog constructor, so Owner replaces the
            // main-window owner set there.
            var newCategoryDialog = new NewCategoryDialog()
            {
                Owner = this,
                Title = LocalizedStrings.NewCategoryDialog_Title
            };
            newCategoryDialog.ShowDialog();
            // Anything but OK leaves the tree unchanged.
            if (newCategoryDialog.DialogResult == true)
            {      
                // The category goes under the first selected item only if that item supports
                // categories; for example, with a leaf or nothing selected, parent is null and
                // AddCategory appends it at top level.
                var parent = PublishExamplesToNXGDialogViewModel.SelectedLauncherContentViewModels.FirstOrDefault()?.SupportsCategories == true?
                                PublishExamplesToNXGDialogViewModel.SelectedLauncherContentViewModels[0]:null;
                // The new category gets a fresh Guid, the trimmed name and the description as
                // typed; UserCreated true makes the pruning on save keep it.
                PublishExamplesToNXGDialogViewModel.AddCategory(parent,
                    new LauncherCategoryViewModel
                    (
                        new LauncherCategory(Guid.NewGuid())
                        {
                            DisplayName = newCategoryDialog.CategoryName.Trim(),
                            Description = newCategoryDialog.CategoryDescription,
                            UserCreated = true
                        }
                    )
                );
            }
        }

        internal void ExecuteEditCategory()
        {
            // Relies on the edit command being enabled only with exactly one selected item that
            // supports editing; a selection that is not a category gives null and is skipped.
            var focusedLauncherContent = PublishExamplesToNXGDialogViewModel.SelectedLauncherContentViewModels[0] as LauncherCategoryViewModel;
            if (focusedLauncherContent != null)
            {
                // The dialog opens pre-filled with the category's current name and description.
                var newCategoryDialog = new NewCategoryDialog(focusedLauncherContent.LauncherContent.DisplayName, focusedLauncherContent.LauncherContent.Description)
                {
                    Owner = this,
                    Title = LocalizedStrings.NewCategoryDialog_EditTitle
                };
                newCategoryDialog.ShowDialog();
                if (newCategoryDialog.DialogResult == true)
                {
                    // Only the name is trimmed; the view model applies the change only if the
                    // category supports editing.
                    PublishExamplesToNXGDialogViewModel.EditCategory(focusedLauncherContent, newCategoryDialog.CategoryName.Trim(), newCategoryDialog.CategoryDescription);
                }
            }
        }
        #endregion

        /// <summary>
        /// A minimal ICommand that delegates to a predicate and an action and ignores the command
        /// parameter.
        /// </summary>
        private class Command : ICommand
        {
            private Func<bool> _canExecute;
            private Action _execute;

            public event EventHandler CanExecuteChanged
            {
                // Forwarding to CommandManager.RequerySuggested makes WPF re-query CanExecute on
                // its own triggers, such as focus or input changes, rather than on view model
                // notifications.
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            public Command(Func<bool> canExecute, Action execute)
            {
                _canExecute = canExecute;
                _execute = execute;
            }

            public bool CanExecute(object parameter)
            {
                return _canExecute();
            }

            public void Execute(object parameter)
            {
                _execute();
            }
        }

        /// <summary>
        /// Takes only the three per-call constructor arguments; the content provider factory,
        /// message box service and logger are not part of this delegate.
        /// </summary>
        public delegate IPublishExamplesToNXGDialog Factory(
               IEnumerable<IDistributionItem> availableProjectItems,
               ILauncherContentConfigurationOptionValue configurationOptionValue,
               Version productVersion
        );

        /// <summary>
        /// Forwards the interface call to Window.ShowDialog: it returns true after Save and false
        /// after a load error.
        /// </summary>
        bool? IPublishExamplesToNXGDialog.ShowDialog()
        {
            return base.ShowDialog();
        }
    }

    /// <summary>
    /// Builds the hint text shown over a drag target from the target item and the current drag
    /// effect.
    /// </summary>
    internal class PublishDialogDragTargetHintConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The multi-binding must supply the target item first and the DragDropEffects second.
            var targetItem = (ListItemViewModel)values[0];
            var dragDropEffect = (DragDropEffects)values[1];
            if (dragDropEffect == DragDropEffects.None || targetItem == null)
            {
                return LocalizedStrings.PublishExamplesToNXGDialog_CannotDropAtTarget;
            }

            // Otherwise the hint names the target, for example using the DisplayName of the
            // category under the pointer.
            return string.Format(culture, LocalizedStrings.PublishExamplesToNXGDialog_DropTargetHint, targetItem.DisplayName);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; converting back always throws.
            throw new NotSupportedException();
        }
    }

    internal class PublishDialogDragHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only ListItemViewModel entries are counted or named; other objects in the dragged
            // collection are ignored.
            var itemList = ((IEnumerable<object>)value).OfType<ListItemViewModel>();
            // Exactly one item gives a hint with its name; any other count, including zero, gives
            // the count-based hint.
            if (itemList.HasExactly(1))
            {
                return string.Format(culture, LocalizedStrings.PublishExamplesToNXGDialog_DragSingleItemHint, itemList.First().DisplayName);
            }

            return string.Format(culture, LocalizedStrings.PublishExamplesToNXGDialog_DragMultipleItemsHint, itemList.Count());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; converting back always throws.
            throw new NotSupportedException();
        }
    }
}

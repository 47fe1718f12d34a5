using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Core.DragDrop.Native;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    /// <summary>
    /// ViewModel for the <see cref="PublishExamplesToNXGDialog"/>
    /// </summary>
    internal sealed class PublishExamplesToNXGDialogViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// The CollectionChanged handler is attached in the constructor to this initial instance.
        /// </summary>
        public ObservableCollection<LauncherContentViewModel> SelectedLauncherContentViewModels { get; set; } = new ObservableCollection<LauncherContentViewModel>();
        /// <summary>
        /// A flat list in display order, where each child follows its parent. Only this class
        /// changes it; the view sees the read-only wrapper.
        /// </summary>
        private ObservableCollection<LauncherContentViewModel> EditableLauncherContentViewModels { get; } = new ObservableCollection<LauncherContentViewModel>();
        private IEnumerable<IDistributionItem> _availableProjectItems;
        private LauncherContentViewModel _focusedLauncherContentViewModel;

        public PublishExamplesToNXGDialogViewModel(IEnumerable<IDistributionItem> projectItems, ILauncherContentConfigurationOptionValue configurationOptionValue, ILauncherContentProvider launcherContentProvider)
        {
            _availableProjectItems = projectItems;

            // Computed once, from the stored configuration value, before the merged content has
            // been fetched.
            UnpublishedProjectItems = new ObservableCollection<ProjectDistributionItemViewModel>(
                GetUnpublishedProjectItemViewModels(configurationOptionValue.Value, projectItems));

            ConfigurationOptionValue = configurationOptionValue;
            LauncherContentProvider = launcherContentProvider;
            // Null when there are no project items.
            Distribution = projectItems.FirstOrDefault()?.OwnerDistribution;

            SelectedLauncherContentViewModels.CollectionChanged += OnSelectedLauncherContentViewModelsChanged;
            LauncherContentViewModels = new ReadOnlyObservableCollection<LauncherContentViewModel>(EditableLauncherContentViewModels);
        }

        public IDistribution Distribution { get; }
        /// <summary>
        /// Project items not yet added to the example launcher.
        /// </summary>
        public ObservableCollection<ProjectDistributionItemViewModel> UnpublishedProjectItems { get; }

        public ReadOnlyObservableCollection<LauncherContentViewModel> LauncherContentViewModels { get; }

        /// <summary>
        /// Re-evaluated on each enumeration, so it reflects the current tree.
        /// </summary>
        public IEnumerable<LauncherContentViewModel> UserCreatedLauncherContentViewModels => LauncherContentViewModels.Where(vm => vm.LauncherContent.UserCreated);

        /// <summary>
        /// The ILauncherContentConfigurationOptionValue provided by the base class.
        /// </summary>
        public ILauncherContentConfigurationOptionValue ConfigurationOptionValue { get; }

        /// <summary>
        /// A boolean that indicates if the dialog is initialized and all values
        /// were queried. We need it to know when to apply changes to the
        /// configuration option value.
        /// </summary>
        public bool CanSave => !IsInitializing;

        private bool _isInitializing = true;
        /// <summary>
        /// A bool that determines whether the dialog is in the process of
        /// querying and initializing its values.
        /// </summary>
        public bool IsInitializing
        {
            get => _isInitializing;
            private set
            {
                SetProperty(ref _isInitializing, value, nameof(IsInitializing));
                // CanSave is derived from IsInitializing, so it is announced together with it.
                UpdateCanSave();
            }
        }

        public LauncherContentViewModel FocusedLauncherContentViewModel => _focusedLauncherContentViewModel;

        private ILauncherContentProvider LauncherContentProvider { get; }
        private ILauncherContent MergedContent { get; set; }

        public void OnSave()
        {
            ConfigurationOptionValue.Value = PruneMergedContent();
        }

        internal async Task InitializeAsync()
        {
            try
            {
                // Resumes on the UI thread, because the following steps change collections bound
                // to the grid.
                var content = await GetMergedLauncherContentAsync().ConfigureAwait(true);

                // in case we open the dialog twice we clear the
                // current set of UiElements to not display them
                // twice.
                EditableLauncherContentViewModels.Clear();

                // Once all necessary information is available, we can
                // construct the UiElement tree and display it.
                AddLauncherContentsToTree(content, null);
            }
            finally
            {
                // Runs even when fetching fails, so commands and saving are enabled either way.
                // The dialog handles the exception.
                IsInitializing = false;
            }
        }

        private static IReadOnlyCollection<LauncherContentViewModel> CreateLauncherContentViewModels(ILauncherContent referenceLauncherContent, IEnumerable<IDistributionItem> projectItems)
        {
            var root = ConvertToViewModelLauncherContentVisitor.Convert(referenceLauncherContent, projectItems);
            // The root is left out, so its children become the top-level rows.
            return root.GetSelfAndDescendants().Where(d => d != root).OrderBy(c => c.Path).ToList();
        }

        public bool CanCreateNewCategory
        {
            get
            {
                // Needs exactly one selected item. Zero or several selected items give false.
                if (CanSave && SelectedLauncherContentViewModels?.Count == 1)
                {
                    return SelectedLauncherContentViewModels.First().SupportsCategories;
                }

                return false;
            }
        }

        public bool CanEditCategory => CanSave && SelectedLauncherContentViewModels.Count() == 1 && SelectedLauncherContentViewModels.First().SupportsEdit;

        public bool CanRemoveContents
        {
            get
            {
                if (CanSave)
                {
                    return SelectedLauncherContentViewModels.AllAndNotEmpty(c => c.SupportsRemove);
                }

                return false;
            }
        }

        public void EditCategory(LauncherCategoryViewModel category, string newName, string newDescription)
        {
            // Content that does not support editing is left unchanged without any error.
            if (category.SupportsEdit)
            {
                category.SetDisplayName(newName);
                category.SetDescription(newDescription);
            }
         }

        public void SelectLauncherContentsOnly(params LauncherContentViewModel[] launcherContents)
        {
            // Called with no arguments, this leaves the selection empty and the focus unchanged.
            SelectedLauncherContentViewModels.Clear();
            if (launcherContents.Any())
            {
                SelectedLauncherContentViewModels.AddRange(launcherContents);
                // Notifies so the dialog moves the grid's current item to the last given content.
                SetFocus(launcherContents.Last(), notify: true);
            }
        }

        public void SetFocus(LauncherContentViewModel launcherContentViewModel, bool notify)
        {
            if (notify)
            {
                SetProperty(ref _focusedLauncherContentViewModel, launcherContentViewModel, nameof(FocusedLauncherContentViewModel));
            }
            else
            {
                // Used when the grid itself changed its current item, so no notification echoes
                // back to it.
                _focusedLauncherContentViewModel = launcherContentViewModel;
            }
        }

        public void RemoveSelectedContents() => RemoveContents(SelectedLauncherContentViewModels);

        private void RemoveContents(IEnumerable<LauncherContentViewModel> contentViewModels)
        {
            // A snapshot is needed because RemoveChild mutates the collection being walked,
            // including vm.Children in the recursive call.
            foreach (var vm in contentViewModels.ToList())
            {
                if (vm.SupportsRemove)
                {
                    if (vm is LauncherLeafViewModel leaf && leaf.DistributionItem != null)
                    {
                        // A project item is returned to the unpublished list at most once,
                        // compared by reference.
                        if (!UnpublishedProjectItems.Any(i => i.DistributionItem == leaf.DistributionItem))
                        {
                            UnpublishedProjectItems.Add(ProjectDistributionItemViewModel.Create(leaf.DistributionItem));
                        }
                    }
                    // Children go first. Each removal drops only that one item from the flat list,
                    // so descendants would otherwise stay in it.
                    RemoveContents(vm.Children);
                    vm.Parent?.RemoveChild(vm);
                }
            }
        }

        public void AddCategory(LauncherContentViewModel parent, LauncherCategoryViewModel category)
        {
            // With a null or non-category parent, the category is appended at the end of the flat
            // list.
            if (parent != null && parent.SupportsCategories)
            {
                parent.AddChild(category);
            }
            else
            {
                AddLauncherContentsToTree(category.ToEnumerable(), null);
            }

            // The new category becomes the only selection and takes the focus.
            SelectLauncherContentsOnly(category);
        }

        private void OnSelectedLauncherContentViewModelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(CanCreateNewCategory));
        }

        private void LauncherContent_ChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Replace, Move and Reset leave the flat list
            // untouched.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var parent = sender as LauncherContentViewModel;
                var newLauncherContents = e.NewItems.OfType<LauncherContentViewModel>();
                if (parent != null && newLauncherContents.Any())
                {
                    AddLauncherContentsToTree(newLauncherContents, parent);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var removedLauncherContents = e.OldItems.OfType<LauncherContentViewModel>();
                RemoveLauncherContentsFromTree(removedLauncherContents);
            }
        }

        private void AddLauncherContentsToTree(IEnumerable<LauncherContentViewModel> newLauncherContents, LauncherContentViewModel parent)
        {
            foreach (var child in newLauncherContents)
            {
                // Subscribing each new item lets its own later child additions be inserted into
                // the flat list.
                child.ChildrenCollectionChanged += LauncherContent_ChildrenCollectionChanged;
            }

            // Inserts directly after the parent, ahead of its existing children: a parent at 3
            // puts new items at 4. A parent not found in the list gives IndexOf -1, which means
            // index 0.
            int index = parent != null ? LauncherContentViewModels.IndexOf(parent) + 1 : LauncherContentViewModels.Count;
            EditableLauncherContentViewModels.InsertMultiple(newLauncherContents, index);
        }

        private void RemoveLauncherContentsFromTree(IEnumerable<LauncherContentViewModel> removedLauncherContents)
        {
            foreach (var removedChild in removedLauncherContents)
            {
                removedChild.ChildrenCollectionChanged -= LauncherContent_ChildrenCollectionChanged;
                EditableLauncherContentViewModels.Remove(removedChild);
            }
        }

        private async Task<IReadOnlyCollection<LauncherContentViewModel>> GetMergedLauncherContentAsync()
        {
            // Fetched off the UI thread. With ConfigureAwait(false), the merge and conversion
            // below may run on a pool thread, so no bound collection is touched here.
            var currentUserCreatedContent = await Task.Run(LauncherContentProvider.FetchNxgLauncherContent).ConfigureAwait(false);
            // The example launcher old versions pages where created under the content launcher as a
            // hardcoded list. This resulted in users being able to change top level launcher pages by
            // accident when the launcher was updated in NXG. By merging the example launcher content and
            // our content for launcher we make sure that the top level launcher is never changed and users
            // can never accidentally switch top level launcher pages.
            MergedContent = ConfigurationOptionValue.Value.MergeWithReferenceContent(currentUserCreatedContent);
            return CreateLauncherContentViewModels(MergedContent, _availableProjectItems);
        }

        private ILauncherContent PruneMergedContent()
        {
            // A node is kept if it is user created or has a kept descendant. Built-in categories
            // therefore survive only as ancestors of user content.
            var mergedContent = MergedContent.PruneTree((content, descendantIncluded) => descendantIncluded || content.UserCreated).FirstOrDefault() as ILauncherRoot;
            // If nothing is kept, or the result is not a root, an empty LauncherRoot is saved
            // instead.
            mergedContent = mergedContent ?? new LauncherRoot();

            foreach (var content in mergedContent.GetSelfAndDescendants())
            {
                if (content is ILauncherLeaf leaf)
                {
                    UpdateDestinationRelativePathIfNecessary(leaf);
                }
                else if (!content.UserCreated)
                {
                    // Clear the name and description for categories not created by the user. Windows Package Builder Plugin will
                    // always inject our content definition for the Category/Page and we have to make sure there is no up-to-date
                    // content dialog entry that overrides the name and description when read by NXG.
                    content.DisplayName = null;
                    content.Description = null;
                }
            }

            return mergedContent;
        }

        private void UpdateDestinationRelativePathIfNecessary(ILauncherLeaf launcherLeaf)
        {
            // If the project has moved since it was last published, make sure that the DestinationRelativePath
            // points to the new path in the project.
            if (launcherLeaf.Resolve(_availableProjectItems).TryGetSingleElement(out IDistributionItem sourceItem))
            {
                launcherLeaf.DestinationRelativePath = sourceItem.DestinationRelativePath;
            }
        }

        private static IEnumerable<ProjectDistributionItemViewModel> GetUnpublishedProjectItemViewModels(ILauncherContent root, IEnumerable<IDistributionItem> projectItems)
        {
            return GetUnpublishedProjectDistributionItems(root, projectItems).Select(item => ProjectDistributionItemViewModel.Create(item));
        }

        /// <summary>
        ///  Get all <see cref="IDistributionItem"/> objects that are not referenced in the launcher content tree.
        /// </summary>
        private static IEnumerable<IDistributionItem> GetUnpublishedProjectDistributionItems(ILauncherContent root, IEnumerable<IDistributionItem> projectItems)
        {
            var leafs = root.GetSelfAndDescendants().OfType<ILauncherLeaf>();
            var publishedProjectItems = new List<IDistributionItem>();

            foreach (var leaf in leafs)
            {
                // Leaves that resolve to zero or several items do not count as published.
                if (leaf.Resolve(projectItems).TryGetSingleElement(out IDistributionItem resolvedItem))
                {
                    publishedProjectItems.Add(resolvedItem);
                }
            }

            // Except is a set operation: it uses default equality and also drops duplicates within
            // projectItems.
            return projectItems.Except(publishedProjectItems);
        }

        /// <summary>
        /// Notifies that whether or not the dialog can save may have changed.
        /// </summary>
        private void UpdateCanSave() => OnPropertyChanged(nameof(CanSave));
    }
}

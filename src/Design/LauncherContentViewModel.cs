/*
 * Base view model for nodes of the launcher tree. It keeps its own child list in step with the
 * children of the wrapped ILauncherContent: AddChild and RemoveChild update both trees and set
 * Parent, and every change to the child list sends ShowBreadcrumb notifications up to the root.
 * Path and ToolTip are computed from the chain of parents, so a rename or a move needs
 * RefreshToolTip on the affected subtree. OnDrop turns dropped project items into new user-created
 * leaves and moves dragged launcher nodes under this node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Model;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal abstract class LauncherContentViewModel : ListItemViewModel
    {
        public ILauncherContent LauncherContent { get; }

        public override string DisplayName => LauncherContent.DisplayName;

        /// <summary>
        /// The open-folder icon appears only when the node is expanded and has at least one child;
        /// an expanded node with no children still shows the closed icon.
        /// </summary>
        public override System.Windows.Media.ImageSource Icon => IsExpanded && Children.Any() ? ListItemViewModelIcons.ExpandedIcon : ListItemViewModelIcons.CollapsedIcon;

        public string Description => LauncherContent.Description;

        public virtual bool SupportsEdit => false;

        public virtual bool SupportsRemove => false;

        public virtual bool SupportsCategories => false;

        public override string ToolTip => Path;

        public Guid Identifier => LauncherContent.Identifier;

        /// <summary>
        /// The root has no parent, so its ParentIdentifier is Guid.Empty.
        /// </summary>
        public Guid ParentIdentifier => Parent?.Identifier ?? Guid.Empty;

        public string Path => GetPathString();

        public LauncherContentViewModel Parent { get; protected set; }

        /// <summary>
        /// True when this node is user-created or when any descendant is, evaluated recursively
        /// through Children.
        /// </summary>
        public virtual bool ShowBreadcrumb => LauncherContent.UserCreated || Children.Any(c => c.ShowBreadcrumb);

        public IReadOnlyList<LauncherContentViewModel> Children => _children;

        public event NotifyCollectionChangedEventHandler ChildrenCollectionChanged;

        private readonly ObservableCollection<LauncherContentViewModel> _children = new ObservableCollection<LauncherContentViewModel>();

        protected LauncherContentViewModel(ILauncherContent launcherContent)
        {
            LauncherContent = launcherContent;
            // Every add or remove in _children is routed through ChildrenChanged.
            _children.CollectionChanged += ChildrenChanged;
        }

        private void ChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ChildrenCollectionChanged?.Invoke(this, e);
            UpdateShowBreadcrumb();
        }

        /// <summary>
        /// Raises ShowBreadcrumb on this node and on each ancestor, because an ancestor's value
        /// depends on its descendants.
        /// </summary>
        private void UpdateShowBreadcrumb()
        {
            OnPropertyChanged(nameof(ShowBreadcrumb));

            Parent?.UpdateShowBreadcrumb();
        }

        /// <summary>
        /// Joins the parent's path and this name with "/". A root named A has an empty parent path,
        /// giving "/A", and a child B under it gives "/A/B".
        /// </summary>
        private string GetPathString()
        {
            var parentPath = Parent?.Path ?? string.Empty;
            var path = new List<string> { parentPath, DisplayName };
            return string.Join("/", path);
        }

        /// <summary>
        /// AddChild does not detach the child from a previous parent, so a caller moving an
        /// existing node must first call RemoveChild on the old parent, as OnDrop does. The model
        /// child is added only if it is missing, which prevents duplicates when the model already
        /// holds it.
        /// </summary>
        public void AddChild(LauncherContentViewModel child)
        {
            child.Parent = this;
            _children.Add(child);
            if (!LauncherContent.Children.Contains(child.LauncherContent))
            {
                LauncherContent.Children.Add(child.LauncherContent);
            }
            // The child's path changed with its new parent, so its tooltip and those of its
            // descendants are refreshed.
            child.RefreshToolTip();
        }

        /// <summary>
        /// Detaches the child from both the view-model tree and the model tree. The child keeps its
        /// own subtree, so it can be attached elsewhere with AddChild.
        /// </summary>
        public void RemoveChild(LauncherContentViewModel child)
        {
            child.Parent = null;
            _children.Remove(child);
            LauncherContent.Children.Remove(child.LauncherContent);
        }

        /// <summary>
        /// Each ToolTip is a Path built from ancestor names, so every node in the subtree is
        /// notified.
        /// </summary>
        protected void RefreshToolTip()
        {
            foreach (var item in this.GetSelfAndDescendants())
            {
                item.OnPropertyChanged(nameof(ToolTip));
            }
        }

        public virtual bool SupportsDrag => false;

        public override bool CanDrop(IEnumerable<ListItemViewModel> draggedItems) => false;

        /// <summary>
        /// Each project item becomes a new user-created leaf with a fresh identifier. The leaf is
        /// placed in the model children first, so AddChild finds it there and does not add it
        /// again.
        /// </summary>
        public override void OnDrop(IEnumerable<ListItemViewModel> draggedItems)
        {
            foreach (var projectItem in draggedItems.OfType<ProjectDistributionItemViewModel>())
            {
                var launcherLeaf = new LauncherLeaf(Guid.NewGuid()) { UserCreated = true, DestinationRelativePath = projectItem.DistributionItem.DestinationRelativePath };
                LauncherContent.Children.Add(launcherLeaf);
                var child = new LauncherLeafViewModel(launcherLeaf, projectItem.DistributionItem);
                AddChild(child);
            }

            // Only draggable nodes are moved. A node whose ancestor is also being dragged is
            // skipped, because it travels with that ancestor. Each moved node is removed from its
            // old parent before being attached here.
            var droppable = draggedItems.OfType<LauncherContentViewModel>().Where(c => c.SupportsDrag);
            foreach (var item in droppable.Where(d => ParentNotIncludedInDrag(d, droppable)))
            {
                item.Parent.RemoveChild(item);
                AddChild(item);
            }
        }

        /// <summary>
        /// Walks from the parent of content up to the root and returns false at the first ancestor
        /// found in draggedItems; content itself is not checked.
        /// </summary>
        protected bool ParentNotIncludedInDrag(LauncherContentViewModel content, IEnumerable<LauncherContentViewModel> draggedItems)
        {
            for (var parent = content.Parent; parent != null; parent = parent.Parent)
            {
                if (draggedItems.Contains(parent))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

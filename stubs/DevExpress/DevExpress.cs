// Stand-in for the DevExpress WPF controls and DevExpress.Mvvm: compile-only declarations of the types and members that
// the plugin's XAML and code name. WPF runs only on Windows, where the real DevExpress assemblies take their place;
// nothing here is run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

#pragma warning disable CS0067 // The events are declared for the XAML; nothing raises them here.

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]

namespace DevExpress.Mvvm
{
    public enum MessageButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    public enum MessageIcon
    {
        None,
        Error,
        Question,
        Warning,
        Information
    }

    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public interface IMessageBoxService
    {
        MessageResult ShowMessage(string messageBoxText, string caption, MessageButton button, MessageIcon icon);
    }
}

namespace DevExpress.Xpf.Core
{
    public sealed class Theme
    {
        /// <summary>
        /// Always null in this stub, whereas DevExpress returns the registered theme with that
        /// name.
        /// </summary>
        public static Theme FindTheme(string name) => null;
    }

    public static class ThemeManager
    {
        /// <summary>
        /// Does nothing in this stub; DevExpress applies the theme to the element.
        /// </summary>
        public static void SetTheme(DependencyObject element, Theme theme)
        {
        }
    }

    public enum DropPosition
    {
        Before,
        After,
        Inside
    }

    public class DragRecordOverEventArgs : DragDrop.DragEventArgsBase
    {
        public DropPosition DropPosition { get; set; }

        public DragDropEffects Effects { get; set; }
    }

    public class DropRecordEventArgs : DragDrop.DragEventArgsBase
    {
        public DropPosition DropPosition { get; set; }
    }

    public class StartRecordDragEventArgs : DragDrop.DragEventArgsBase
    {
        public bool AllowDrag { get; set; }
    }

    public delegate void DragRecordOverEventHandler(object sender, DragRecordOverEventArgs e);

    public delegate void DropRecordEventHandler(object sender, DropRecordEventArgs e);

    public delegate void StartRecordDragEventHandler(object sender, StartRecordDragEventArgs e);
}

namespace DevExpress.Xpf.Core.DragDrop
{
    /// <summary>
    /// A drag of grid records: the dragged records and the record under the pointer.
    /// </summary>
    public class DragEventArgsBase : RoutedEventArgs
    {
        public IList Records { get; set; }

        public object TargetRecord { get; set; }
    }
}

namespace DevExpress.Xpf.Core.DragDrop.Native
{
    public static class CollectionExtensions
    {
        public static void InsertMultiple<T>(this Collection<T> collection, IEnumerable<T> items, int index)
        {
            foreach (var item in items)
            {
                collection.Insert(index++, item);
            }
        }
    }
}

namespace DevExpress.Data.TreeList
{
    public class TreeListNode
    {
        /// <summary>
        /// Has no setter, so it is always null here, whereas DevExpress gives the node's parent.
        /// </summary>
        public TreeListNode ParentNode { get; }

        public bool IsExpanded { get; set; }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    public enum NodeChangeType
    {
        Add,
        Remove,
        Expand,
        Collapse,
        Content
    }
}

namespace DevExpress.Xpf.Editors
{
    public class CurrentItemChangedEventArgs : RoutedEventArgs
    {
        public object NewItem { get; set; }
    }

    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);
}

namespace DevExpress.Xpf.Grid
{
    using DevExpress.Data.TreeList;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid.TreeList;

    public enum MultiSelectMode
    {
        None,
        Row,
        Cell
    }

    public enum TreeDerivationMode
    {
        Selfreference,
        ChildNodesSelector
    }

    public class TreeListNodeChangedEventArgs : EventArgs
    {
        public NodeChangeType ChangeType { get; set; }

        public TreeListNode Node { get; set; }
    }

    public delegate void TreeListNodeChangedEventHandler(object sender, TreeListNodeChangedEventArgs e);

    public class RowControl : Control
    {
    }

    public class TreeListColumn
    {
        public string FieldName { get; set; }

        public object Header { get; set; }
    }

    public abstract class DataControlBase : Control
    {
        public static bool AllowInfiniteGridSize { get; set; }
    }

    public abstract class DataViewBase : Control
    {
        public static readonly RoutedEvent DragRecordOverEvent = EventManager.RegisterRoutedEvent("DragRecordOver", RoutingStrategy.Bubble, typeof(DragRecordOverEventHandler), typeof(DataViewBase));

        public static readonly RoutedEvent DropRecordEvent = EventManager.RegisterRoutedEvent("DropRecord", RoutingStrategy.Bubble, typeof(DropRecordEventHandler), typeof(DataViewBase));

        public static readonly RoutedEvent StartRecordDragEvent = EventManager.RegisterRoutedEvent("StartRecordDrag", RoutingStrategy.Bubble, typeof(StartRecordDragEventHandler), typeof(DataViewBase));

        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(DataViewBase));

        public static readonly DependencyProperty AllowDragDropProperty = DependencyProperty.Register(nameof(AllowDragDrop), typeof(bool), typeof(DataViewBase));

        public static readonly DependencyProperty ShowIndicatorProperty = DependencyProperty.Register(nameof(ShowIndicator), typeof(bool), typeof(DataViewBase));

        public static readonly DependencyProperty DragDropHintTemplateProperty = DependencyProperty.Register(nameof(DragDropHintTemplate), typeof(DataTemplate), typeof(DataViewBase));

        public static readonly DependencyProperty ShowLoadingPanelProperty = DependencyProperty.Register(nameof(ShowLoadingPanel), typeof(bool), typeof(DataViewBase));

        public event DragRecordOverEventHandler DragRecordOver
        {
            add => AddHandler(DragRecordOverEvent, value);
            remove => RemoveHandler(DragRecordOverEvent, value);
        }

        public event DropRecordEventHandler DropRecord
        {
            add => AddHandler(DropRecordEvent, value);
            remove => RemoveHandler(DropRecordEvent, value);
        }

        public event StartRecordDragEventHandler StartRecordDrag
        {
            add => AddHandler(StartRecordDragEvent, value);
            remove => RemoveHandler(StartRecordDragEvent, value);
        }

        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public bool AllowDragDrop
        {
            get => (bool)GetValue(AllowDragDropProperty);
            set => SetValue(AllowDragDropProperty, value);
        }

        public bool ShowIndicator
        {
            get => (bool)GetValue(ShowIndicatorProperty);
            set => SetValue(ShowIndicatorProperty, value);
        }

        public DataTemplate DragDropHintTemplate
        {
            get => (DataTemplate)GetValue(DragDropHintTemplateProperty);
            set => SetValue(DragDropHintTemplateProperty, value);
        }

        public bool ShowLoadingPanel
        {
            get => (bool)GetValue(ShowLoadingPanelProperty);
            set => SetValue(ShowLoadingPanelProperty, value);
        }

        /// <summary>
        /// Does nothing in this stub; DevExpress resizes the columns to fit their content.
        /// </summary>
        public void BestFitColumns()
        {
        }
    }

    public class TreeListView : DataViewBase
    {
        /// <summary>
        /// Never raised in this stub, unlike DevExpress, which raises it when nodes are added,
        /// removed, expanded, collapsed or changed.
        /// </summary>
        public event TreeListNodeChangedEventHandler NodeChanged;

        public TreeDerivationMode TreeDerivationMode { get; set; }

        public string KeyFieldName { get; set; }

        public string ParentFieldName { get; set; }

        public object RootValue { get; set; }

        /// <summary>
        /// Does nothing in this stub; DevExpress expands every node of the tree.
        /// </summary>
        public void ExpandAllNodes()
        {
        }
    }

    public class TreeListControl : DataControlBase
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(TreeListControl));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(TreeListControl));

        /// <summary>
        /// Never raised in this stub, unlike DevExpress, which raises it when the focused item
        /// changes.
        /// </summary>
        public event CurrentItemChangedEventHandler CurrentItemChanged;

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public MultiSelectMode SelectionMode { get; set; }

        public ObservableCollection<TreeListColumn> Columns { get; } = new ObservableCollection<TreeListColumn>();

        public TreeListView View { get; set; }

        public object CurrentItem { get; set; }

        /// <summary>
        /// Does nothing in this stub; DevExpress clears the selection.
        /// </summary>
        public void UnselectAll()
        {
        }
    }
}

namespace DevExpress.Xpf.Bars
{
    public enum BarContainerType
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }

    public class BarDockInfo
    {
        public BarContainerType ContainerType { get; set; }
    }

    public abstract class BarItem : FrameworkContentElement
    {
        public object Content { get; set; }

        public ICommand Command { get; set; }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarButtonItemLink : FrameworkContentElement
    {
        public string BarItemName { get; set; }
    }

    [ContentProperty(nameof(ItemLinks))]
    public class Bar : FrameworkContentElement
    {
        public bool ShowDragWidget { get; set; }

        public bool AllowCustomizationMenu { get; set; }

        public bool AllowQuickCustomization { get; set; }

        public BarDockInfo DockInfo { get; set; }

        public ObservableCollection<BarButtonItemLink> ItemLinks { get; } = new ObservableCollection<BarButtonItemLink>();
    }

    public class BarManager : Control
    {
        public ObservableCollection<BarItem> Items { get; } = new ObservableCollection<BarItem>();

        public ObservableCollection<Bar> Bars { get; } = new ObservableCollection<Bar>();
    }
}

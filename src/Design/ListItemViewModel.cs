/*
 * Abstract base for items shown in the launcher and project lists, with property-change
 * notification from NotifyPropertyChanged. Subclasses supply the display name and may override the
 * tooltip, icon and drag-and-drop behaviour. By default an item has no tooltip or icon and refuses
 * every drop.
 */
using System.Collections.Generic;
using System.Windows.Media;
using NationalInstruments.PackageBuilder.Editor;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    internal abstract class ListItemViewModel : NotifyPropertyChanged
    {
        public abstract string DisplayName { get; }

        public virtual string ToolTip => null;

        public virtual ImageSource Icon => null;

        public virtual string IconToolTip => null;

        /// <summary>
        /// Setting IsExpanded raises no property-change notification.
        /// </summary>
        public bool IsExpanded { get; set; }

        public virtual bool CanDrop(IEnumerable<ListItemViewModel> draggedItems) => false;

        public virtual void OnDrop(IEnumerable<ListItemViewModel> draggedItems)
        {
        }
    }
}

// Stand-in for the Windows Phone controls (Pivot) and the Windows Phone Toolkit that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    /// <summary>Shows one PivotItem at a time, the first at the start.</summary>
    public class Pivot : Selector
    {
        public object Title { get; set; }

        public Pivot()
        {
            selectedIndex = 0;
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class DatePicker : Control
    {
        public DateTime? Value { get; set; }

        public DatePicker()
        {
            Value = DateTime.Now.Date;
        }
    }

    public class TimePicker : Control
    {
        public DateTime? Value { get; set; }

        public TimePicker()
        {
            Value = DateTime.Now;
        }
    }

    public class ToggleSwitch : CheckBox
    {
        public object Header { get; set; }
    }

    public class ContextMenu : ItemsControl { }

    public class MenuItem : ContentControl
    {
        public object Header { get; set; }
        public object CommandParameter { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public static class ContextMenuService
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, ContextMenu> menus =
            new System.Runtime.CompilerServices.ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static ContextMenu GetContextMenu(DependencyObject element)
        {
            ContextMenu m;
            return menus.TryGetValue(element, out m) ? m : null;
        }

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            // The toolkit accepts any DependencyObject here, but this stub casts to
            // FrameworkElement, so any other element throws InvalidCastException.
            menus.AddOrUpdate(element, ((FrameworkElement)element).Adopt(value));
        }
    }
}

// Stand-in for Silverlight's System.Windows.Controls and the plain parts of System.Windows.Media.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Children that take their panel as parent.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, owner.Adopt(item));
        }
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; }

        public Control()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// Always returns true and only records the element in FocusManager.Focused, unlike
        /// Silverlight, where Focus returns false and moves no focus for a control that cannot take
        /// it, such as a disabled one.
        /// </summary>
        public bool Focus()
        {
            FocusManager.Focused = this;
            return true;
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set { content = Adopt(value); }
        }

        public override IEnumerable<FrameworkElement> LogicalChildren()
        {
            if (content is FrameworkElement) yield return (FrameworkElement)content;
        }
    }

    public class UserControl : ContentControl { }

    public class ScrollViewer : ContentControl { }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class CheckBox : ContentControl
    {
        private bool? isChecked = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                // Setting null raises Unchecked in this stub; Silverlight's ToggleButton raises
                // Indeterminate instead.
                RoutedEventHandler h = value == true ? Checked : Unchecked;
                if (h != null) h(this, new RoutedEventArgs());
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null here, unlike Silverlight, where TextBlock.Text defaults to an empty
        /// string.
        /// </summary>
        public string Text { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; }

        public TextBox()
        {
            Text = "";
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; private set; }

        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public override IEnumerable<FrameworkElement> LogicalChildren()
        {
            return Children.OfType<FrameworkElement>();
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class Canvas : Panel { }

    public class RowDefinition : DependencyObject { }

    public class ColumnDefinition : DependencyObject { }

    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set { child = Adopt(value); }
        }

        public override IEnumerable<FrameworkElement> LogicalChildren()
        {
            if (child is FrameworkElement) yield return (FrameworkElement)child;
        }
    }

    public class ItemsControl : Control
    {
        private readonly List<object> items = new List<object>();

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>The items added here, or those of ItemsSource when it is set.</summary>
        public IList Items
        {
            // With ItemsSource set, this builds a new list on each call, so changes made to it are
            // lost, unlike Silverlight, where Items reflects the source and is read-only in that
            // case.
            get { return ItemsSource == null ? (IList)items : ItemsSource.Cast<object>().ToList(); }
        }

        /// <summary>What the phone shows for item i: the item itself or its template filled with it.</summary>
        public FrameworkElement ItemVisual(int index)
        {
            object item = Items[index];
            FrameworkElement fe = item as FrameworkElement;
            if (fe == null && ItemTemplate != null)
            {
                fe = (FrameworkElement)ItemTemplate.LoadContent();
                fe.DataContext = item;
            }
            if (fe != null) fe.Parent = this;
            return fe;
        }

        public override IEnumerable<FrameworkElement> LogicalChildren()
        {
            return ItemsSource == null ? items.OfType<FrameworkElement>() : Enumerable.Empty<FrameworkElement>();
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Selector : ItemsControl
    {
        internal int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem
        {
            get { IList l = Items; return selectedIndex >= 0 && selectedIndex < l.Count ? l[selectedIndex] : null; }
        }
    }

    public class ListBox : Selector { }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public class Transform : DependencyObject { }

    public class CompositeTransform : Transform
    {
        public double Rotation { get; set; }
    }

    public class Brush : DependencyObject { }

    public class ImageSource : DependencyObject { }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject { }

    public class DoubleAnimation : Timeline { }

    /// <summary>Nothing is drawn, so an animation does nothing.</summary>
    public class Storyboard : Timeline
    {
        public void Begin() { }
    }
}

// Stand-in for Silverlight for Windows Phone: the core of System.Windows that the app calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
    }

    public struct Rect
    {
        public double X, Y, Width, Height;

        public Rect(double x, double y, double width, double height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }

    public struct Size
    {
        public double Width, Height;

        public Size(double width, double height)
        {
            Width = width; Height = height;
        }
    }

    public class PropertyMetadata { }

    public class DependencyProperty
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // Name, type, owner and metadata are all ignored. GetValue on a property that was
            // never set gives null here, where Silverlight returns the default value from the
            // metadata and calls its change callback on SetValue.
            return new DependencyProperty();
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Ui; }
        }

        public object GetValue(DependencyProperty dp)
        {
            object v;
            values.TryGetValue(dp, out v);
            return v;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            values[dp] = value;
        }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event System.Windows.Input.KeyEventHandler KeyDown;

        /// <summary>
        /// Measure and Arrange do nothing here. In Silverlight they compute DesiredSize and place
        /// the element, so its actual size follows layout.
        /// </summary>
        public void Measure(Size availableSize) { }

        public void Arrange(Rect finalRect) { }

        internal void RaiseKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (KeyDown != null) KeyDown(this, e);
        }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;
        internal Dictionary<string, object> NameScope;
        internal List<KeyValuePair<PropertyInfo, string>> Bindings;

        public string Name { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Thickness Margin { get; set; }
        public FrameworkElement Parent { get; internal set; }

        public event RoutedEventHandler Loaded;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        /// <summary>The phone's screen in portrait, where no size is set.</summary>
        public double ActualWidth
        {
            // Without a set size this gives the fixed 480 by 800, while Silverlight reports 0
            // until layout has run and the laid-out size after that.
            get { return double.IsNaN(Width) ? 480 : Width; }
        }

        public double ActualHeight
        {
            get { return double.IsNaN(Height) ? 800 : Height; }
        }

        /// <summary>Set here or inherited from the parent; setting it applies the bindings below.</summary>
        public object DataContext
        {
            get { return hasDataContext ? dataContext : (Parent == null ? null : Parent.DataContext); }
            set
            {
                dataContext = value;
                hasDataContext = true;
                ApplyBindings();
            }
        }

        public object FindName(string name)
        {
            object o = null;
            for (FrameworkElement e = this; e != null && o == null; e = e.Parent)
            {
                if (e.NameScope != null) e.NameScope.TryGetValue(name, out o);
            }
            return o;
        }

        /// <summary>The elements this one holds: children, content, items, context menu.</summary>
        public virtual IEnumerable<FrameworkElement> LogicalChildren()
        {
            yield break;
        }

        internal void ApplyBindings()
        {
            if (Bindings != null)
            {
                object source = DataContext;
                foreach (KeyValuePair<PropertyInfo, string> b in Bindings)
                {
                    object v = source;
                    if (source != null && b.Value.Length > 0)
                        v = source.GetType().GetProperty(b.Value).GetValue(source);
                    b.Key.SetValue(this, v);
                }
            }
            foreach (FrameworkElement child in LogicalChildren())
            {
                child.ApplyBindings();
            }
            Microsoft.Phone.Controls.ContextMenu menu = Microsoft.Phone.Controls.ContextMenuService.GetContextMenu(this);
            if (menu != null) menu.ApplyBindings();
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
        }

        internal T Adopt<T>(T child) where T : class
        {
            FrameworkElement fe = child as FrameworkElement;
            if (fe != null)
            {
                fe.Parent = this;
                fe.ApplyBindings();
            }
            return child;
        }
    }

    public class DataTemplate
    {
        internal System.Xml.Linq.XElement Content;
        internal object Component;

        public DependencyObject LoadContent()
        {
            return (DependencyObject)Xaml.Create(Content, Component, new Dictionary<string, object>());
        }
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public Application()
        {
            Current = this;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            int i = path.IndexOf(";component/");
            Xaml.Load(component, i < 0 ? path.TrimStart('/') : path.Substring(i + ";component/".Length));
        }
    }

    public enum MessageBoxButton { OK = 0, OKCancel = 1 }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        /// <summary>Reports the box and returns the host's answer, OK unless told otherwise.</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            StandIn.Report("message: " + caption + ": " + messageBoxText);
            MessageBoxResult answer = StandIn.Answers.Count > 0 ? StandIn.Answers.Dequeue() : MessageBoxResult.OK;
            return button == MessageBoxButton.OK ? MessageBoxResult.OK : answer;
        }
    }

    public class VisualStateGroup : DependencyObject { }

    public class VisualState : DependencyObject { }

    public static class VisualStateManager
    {
        /// <summary>Nothing is drawn, so a state only needs to exist in the page.</summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            return control.FindName(stateName) is VisualState;
        }
    }
}

namespace System.Windows.Input
{
    /// <summary>
    /// Only None and Enter exist here, while Silverlight's Key enum lists every key.
    /// </summary>
    public enum Key { None, Enter }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public static class FocusManager
    {
        internal static object Focused;

        public static object GetFocusedElement()
        {
            return Focused;
        }
    }
}

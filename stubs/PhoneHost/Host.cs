// Stand-in for the phone itself: starts the app as the phone does and turns typed commands into
// taps and keys (see README.md, "Start the app"). The tests drive this class in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public class Host
    {
        private readonly TextWriter output;

        public Host(TextWriter output)
        {
            this.output = output;
            StandIn.Report = line => output.WriteLine(line);
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
        }

        public PhoneApplicationFrame Frame
        {
            get { return Application.Current == null ? null : Application.Current.RootVisual as PhoneApplicationFrame; }
        }

        public PhoneApplicationPage Page
        {
            get { return Frame == null ? null : Frame.CurrentPage; }
        }

        /// <summary>Runs one command line, then the work it queued; a failure is printed, as the phone would show a crash.</summary>
        public void Run(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return;
            string rest = w.Length > 1 ? w[1] : "";
            try
            {
                Command(w[0], rest);
                Dispatcher.Ui.RunQueued();
            }
            catch (Exception e)
            {
                while (e.InnerException != null) e = e.InnerException;
                // Here the exception is only printed and the app carries on with its state. On the
                // phone, an unhandled exception closes the app.
                output.WriteLine("exception: " + e.GetType().Name + ": " + e.Message);
            }
        }

        private void Command(string verb, string rest)
        {
            string[] a = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "start":
                    Start(rest);
                    break;
                case "screen":
                    Screen();
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    // Setting Text raises no KeyDown, unlike typing on the phone's keyboard. An
                    // Enter reaches txtGenerico_KeyDown only through the key command.
                    Named<TextBox>(a[0]).Text = rest.Substring(a[0].Length).TrimStart();
                    break;
                case "key":
                    Named<UIElement>(a[0]).RaiseKeyDown(new KeyEventArgs { Key = (Key)Enum.Parse(typeof(Key), a[1]) });
                    break;
                case "set":
                    object picker = Named<Control>(a[0]);
                    if (picker is DatePicker)
                        ((DatePicker)picker).Value = DateTime.ParseExact(a[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    else
                        ((TimePicker)picker).Value = DateTime.Today.Add(TimeSpan.ParseExact(a[1], @"hh\:mm", CultureInfo.InvariantCulture));
                    break;
                case "select":
                    Named<Selector>(a[0]).SelectedIndex = int.Parse(a[1]);
                    break;
                case "menu":
                    Menu(Named<ItemsControl>(a[0]).ItemVisual(int.Parse(a[1])), a[2]);
                    break;
                case "back":
                    Frame.BackKey();
                    break;
                case "answer":
                    StandIn.Answers.Enqueue(rest == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK);
                    break;
                case "camera":
                    StandIn.CameraPicture = Path.GetFullPath(rest);
                    break;
                case "photo":
                    StandIn.NextPhoto = rest == "cancel" ? null : Path.GetFullPath(rest);
                    break;
                case "unpin":
                    ShellTile.Unpin(rest);
                    break;
                case "wait":
                    Dispatcher.Ui.Run(int.Parse(rest));
                    break;
                default:
                    throw new ArgumentException("unknown command " + verb);
            }
        }

        /// <summary>A new run of the app at the manifest's start page, or at the given page.</summary>
        private void Start(string uri)
        {
            Dispatcher.Ui.Clear();
            StandIn.Answers.Clear();
            if (uri.Length == 0)
            {
                using (Stream s = typeof(QRCodeOffline.App).Assembly.GetManifestResourceStream("WMAppManifest.xml"))
                {
                    XElement task = XElement.Load(s).Descendants().First(e => e.Name.LocalName == "DefaultTask");
                    uri = "/" + (string)task.Attribute("NavigationPage");
                }
            }
            new QRCodeOffline.App().RootFrame.Navigate(new Uri(uri, UriKind.Relative));
        }

        private T Named<T>(string name) where T : class
        {
            T o = Page.FindName(name) as T;
            if (o == null) throw new ArgumentException("no " + typeof(T).Name + " named " + name);
            return o;
        }

        private void Tap(string target)
        {
            object o = Page.FindName(target);
            if (o is Button) ((Button)o).RaiseClick();
            else if (o is CheckBox) ((CheckBox)o).IsChecked = ((CheckBox)o).IsChecked != true;
            else
            {
                ApplicationBarMenuItem item = BarItems().FirstOrDefault(i => i.Text == target);
                if (item == null) throw new ArgumentException("nothing to tap named " + target);
                item.RaiseClick();
            }
        }

        private IEnumerable<ApplicationBarMenuItem> BarItems()
        {
            ApplicationBar bar = Page.ApplicationBar;
            if (bar == null || !bar.IsVisible) return Enumerable.Empty<ApplicationBarMenuItem>();
            return bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>());
        }

        /// <summary>Holds the item: its context menu opens (its items load), then the item with that text is tapped.</summary>
        private void Menu(FrameworkElement item, string text)
        {
            ContextMenu menu = Tree(item).Select(e => ContextMenuService.GetContextMenu(e)).First(m => m != null);
            foreach (MenuItem mi in menu.Items.OfType<MenuItem>()) mi.RaiseLoaded();
            menu.Items.OfType<MenuItem>().First(mi => Convert.ToString(mi.Header) == text).RaiseClick();
        }

        private static IEnumerable<FrameworkElement> Tree(FrameworkElement e)
        {
            return new[] { e }.Concat(e.LogicalChildren().SelectMany(Tree));
        }

        private void Screen()
        {
            output.WriteLine("page: " + Frame.CurrentSource);
            Show(Page, "");
            foreach (ApplicationBarMenuItem i in BarItems())
                output.WriteLine((i is ApplicationBarIconButton ? "button: " : "menu: ") + i.Text + (i.IsEnabled ? "" : " (disabled)"));
            FrameworkElement focused = FocusManager.GetFocusedElement() as FrameworkElement;
            if (focused != null && Page.FindName(focused.Name ?? "") == focused) output.WriteLine("focus: " + focused.Name);
        }

        /// <summary>Every visible named element with its text; a pivot shows only its selected item.</summary>
        private void Show(FrameworkElement e, string indent)
        {
            if (e.Visibility != Visibility.Visible) return;
            if (!string.IsNullOrEmpty(e.Name))
            {
                output.WriteLine(indent + e.Name + ": " + Describe(e).Replace("\r", "").Replace("\n", "\\n"));
                indent += "  ";
            }
            ItemsControl list = e as ItemsControl;
            if (e is Pivot)
            {
                if (((Pivot)e).SelectedItem != null) Show((FrameworkElement)((Pivot)e).SelectedItem, indent);
            }
            else if (list != null && !(e is ContextMenu))
            {
                for (int i = 0; i < list.Items.Count; i++)
                    output.WriteLine(indent + "[" + i + "] " + string.Join(" | ", Tree(list.ItemVisual(i)).Select(Text).Where(t => t.Length > 0)));
            }
            else
            {
                foreach (FrameworkElement child in e.LogicalChildren()) Show(child, indent);
            }
        }

        private static string Text(FrameworkElement e)
        {
            if (e is TextBlock) return ((TextBlock)e).Text ?? "";
            if (e is Image) return Picture(((Image)e).Source);
            return "";
        }

        private static string Picture(object source)
        {
            if (source is BitmapImage && ((BitmapImage)source).UriSource != null) return "picture " + ((BitmapImage)source).UriSource;
            BitmapSource b = source as BitmapSource;
            return b == null ? "no picture" : "picture " + b.PixelWidth + "x" + b.PixelHeight;
        }

        private static string Describe(FrameworkElement e)
        {
            if (e is TextBox) return "[" + ((TextBox)e).Text + "]";
            if (e is CheckBox) return ((CheckBox)e).Content + (((CheckBox)e).IsChecked == true ? " (on)" : " (off)");
            if (e is Pivot) return Convert.ToString(((Pivot)e).Title) + " [" + Convert.ToString(((PivotItem)((Pivot)e).SelectedItem).Header) + "]";
            if (e is PivotItem) return Convert.ToString(((PivotItem)e).Header);
            if (e is ContentControl && ((ContentControl)e).Content is string) return (string)((ContentControl)e).Content;
            if (e is DatePicker) return ((DatePicker)e).Value.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (e is TimePicker) return ((TimePicker)e).Value.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
            if (e is ProgressBar) return ((ProgressBar)e).IsIndeterminate ? "working" : "idle";
            if (e is TextBlock || e is Image) return Text(e);
            return e.GetType().Name + (e is Control && !((Control)e).IsEnabled ? " (disabled)" : "");
        }
    }
}

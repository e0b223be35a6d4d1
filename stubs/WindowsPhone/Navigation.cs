// Stand-in for the Windows Phone SDK's pages, frame, navigation and application bar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    /// <summary>
    /// This carries no Uri or Content here, unlike Silverlight's NavigationEventArgs, which carries
    /// both.
    /// </summary>
    public class NavigationEventArgs : EventArgs { }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; private set; }

        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }

    public class OrientationChangedEventArgs : EventArgs
    {
        public PageOrientation Orientation { get; private set; }

        public OrientationChangedEventArgs(PageOrientation orientation)
        {
            Orientation = orientation;
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        internal Uri Source;

        public ApplicationBar ApplicationBar { get; set; }
        public PageOrientation Orientation { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;
        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        public PhoneApplicationPage()
        {
            Orientation = PageOrientation.PortraitUp;
        }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null) BackKeyPress(this, e);
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }

        internal bool BackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            OnBackKeyPress(e);
            return e.Cancel;
        }
    }

    /// <summary>Finds pages by their path, keeps the pages gone back to, and reports each navigation.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public PhoneApplicationPage CurrentPage
        {
            get { return Content as PhoneApplicationPage; }
        }

        public Uri CurrentSource
        {
            get { return CurrentPage == null ? null : CurrentPage.Source; }
        }

        /// <summary>As on the phone, the navigation happens after the caller returns.</summary>
        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            Dispatcher.BeginInvoke(() =>
            {
                PhoneApplicationPage page = backStack.Pop();
                Leave();
                Show(page);
            });
        }

        /// <summary>The hardware back key: the page may cancel it; with nothing to go back to the app closes.</summary>
        public void BackKey()
        {
            if (CurrentPage != null && CurrentPage.BackKey()) return;
            if (CanGoBack) GoBack();
            else
            {
                Leave();
                Content = null;
                StandIn.Report("closed");
            }
        }

        internal void Suspend()
        {
            Leave();
        }

        internal void Resume()
        {
            Show(CurrentPage);
        }

        private void NavigateNow(Uri source)
        {
            string s = source.OriginalString;
            int q = s.IndexOf('?');
            Dictionary<string, string> query = new Dictionary<string, string>();
            if (q >= 0)
            {
                foreach (string pair in s.Substring(q + 1).Split('&'))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                }
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(Xaml.ClassOf((q < 0 ? s : s.Substring(0, q)).TrimStart('/')));
            page.Source = source;
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(query);
            if (CurrentPage != null)
            {
                Leave();
                backStack.Push(CurrentPage);
            }
            Show(page);
        }

        private void Leave()
        {
            if (CurrentPage != null) CurrentPage.NavigatedFrom(new NavigationEventArgs());
        }

        private void Show(PhoneApplicationPage page)
        {
            Content = page;
            StandIn.Report("navigated: " + page.Source.OriginalString);
            page.NavigatedTo(new NavigationEventArgs());
            page.RaiseLoaded();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
        public bool IsVisible { get; set; }

        public ApplicationBar()
        {
            Buttons = new ArrayList();
            MenuItems = new ArrayList();
            IsVisible = true;
        }
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public bool IsEnabled { get; set; }

        public event EventHandler Click;

        public ApplicationBarMenuItem() : this(null) { }

        public ApplicationBarMenuItem(string text)
        {
            Text = text;
            IsEnabled = true;
        }

        internal void RaiseClick()
        {
            if (IsEnabled && Click != null) Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        /// <summary>
        /// The icon URI is dropped here, while the real constructor sets IconUri from it.
        /// </summary>
        public ApplicationBarIconButton(Uri iconUri) { }
    }
}

// Stand-in for Microsoft.Phone.dll of Windows Phone 7.1: pages and the navigation frame, the
// application service and app bar, and the SMS composer, printed by the host instead of shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        internal Uri Source;

        public NavigationService NavigationService { get; internal set; }
        public Shell.ApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal bool RaiseBackKeyPress()
        {
            var args = new CancelEventArgs();
            if (BackKeyPress != null)
                BackKeyPress(this, args);
            return args.Cancel;
        }
    }

    /// <summary>
    /// Navigates by "/X.xaml" to a new instance of the page class that X.xaml names, keeping the
    /// pages passed through for the Back key. Navigation and Loaded are posted to the UI thread.
    /// </summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        internal static PhoneApplicationFrame Current;
        readonly Stack<PhoneApplicationPage> pages = new Stack<PhoneApplicationPage>();

        public PhoneApplicationFrame()
        {
            Current = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public object Content { get; private set; }

        public bool Navigate(Uri source)
        {
            SynchronizationContext.Current.Post(_ => Open(source), null);
            return true;
        }

        void Open(Uri source)
        {
            PhoneApplicationPage page;
            try
            {
                page = (PhoneApplicationPage)Activator.CreateInstance(XamlLoader.PageType(source));
            }
            catch (Exception ex)
            {
                var args = new NavigationFailedEventArgs(source, ex);
                if (NavigationFailed != null)
                    NavigationFailed(this, args);
                if (!args.Handled)
                    throw;
                return;
            }
            page.Source = source;
            page.NavigationService = new NavigationService(this);
            pages.Push(page);
            Show(page);
        }

        void Show(PhoneApplicationPage page)
        {
            Content = page;
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs(page, page.Source));
            SynchronizationContext.Current.Post(_ => page.RaiseLoaded(), null);
        }

        /// <summary>The Back key: the page may cancel it; on the first page it closes the app.</summary>
        internal void GoBack()
        {
            if (pages.Count == 0 || pages.Peek().RaiseBackKeyPress())
                return;
            if (pages.Count == 1)
            {
                PhoneHost.Current.Close();
                return;
            }
            pages.Pop();
            Show(pages.Peek());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    /// <summary>Declared in App.xaml; the host raises Launching at start and Closing at the end.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Activated and Deactivated are never raised here, while the phone raises them when the
        /// app is sent to the background and when it is resumed.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }

    public class ApplicationBar
    {
        public ApplicationBar()
        {
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        /// <summary>
        /// IsVisible and IsMenuEnabled both start false here, while the phone's ApplicationBar
        /// starts with both true; the host prints and presses the bar's items whatever these two
        /// hold.
        /// </summary>
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        /// <summary>
        /// Buttons takes any number of items here, while the phone's ApplicationBar throws when a
        /// fifth icon button is added.
        /// </summary>
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string Body { get; set; }

        /// <summary>
        /// Returns right after printing, while the phone opens its messaging app with the body
        /// filled in for the user to send.
        /// </summary>
        public void Show()
        {
            PhoneHost.Out.WriteLine("[SMS] " + Body);
        }
    }
}

// Stand-in for the Silverlight runtime of Windows Phone 7.1 (System.Windows.*): the types and members
// that JokeDigger and its XAML use, without rendering. The host (PhoneHost.cs) shows them as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Linq;
using Microsoft.Phone;

namespace System.Windows
{
    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
        // The element's XAML children, in order (Panel.Children, Content).
        internal readonly List<UIElement> Elements = new List<UIElement>();
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        /// <summary>
        /// DataContext is a plain value here: child elements do not inherit it and no binding reads
        /// it, unlike Silverlight.
        /// </summary>
        public object DataContext { get; set; }

        /// <summary>
        /// Only the frame calls RaiseLoaded, and only for the page it shows, while Silverlight
        /// raises Loaded for every element as it enters the visual tree.
        /// </summary>
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object found;
            return Names.TryGetValue(name, out found) ? found : null;
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }
    }

    /// <summary>A list row's template, kept as its XAML; the host reads its bindings.</summary>
    public class DataTemplate : DependencyObject
    {
        internal XElement Xaml;
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            ApplicationLifetimeObjects = new List<object>();
            Host = new Interop.SilverlightHost();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; private set; }
        public Interop.SilverlightHost Host { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Builds component from the XAML resource that uri names ("/Assembly;component/X.xaml").</summary>
        public static void LoadComponent(object component, Uri uri)
        {
            XamlLoader.Load(component, uri);
        }

        internal bool RaiseUnhandledException(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
                UnhandledException(this, args);
            return args.Handled;
        }
    }

    public enum MessageBoxResult
    {
        OK
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the text and returns OK at once, while the phone shows a dialog and blocks until
        /// the user dismisses it.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            PhoneHost.Out.WriteLine("[MessageBox] " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ScrollViewer : FrameworkElement
    {
    }

    public class Image : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null here, while Silverlight's TextBlock starts with an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ItemCollection : System.Collections.ObjectModel.Collection<object>
    {
    }

    /// <summary>
    /// A plain source is read when it is set; an observable one is followed. A new source, a Reset,
    /// or the removal of the selected item clears the selection (SelectedIndex -1).
    /// </summary>
    public class ListBox : FrameworkElement
    {
        IEnumerable itemsSource;
        int selectedIndex = -1;

        public ListBox()
        {
            Items = new ItemCollection();
        }

        public ItemCollection Items { get; private set; }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// The event args passed here carry no added or removed items, unlike Silverlight's
        /// SelectionChangedEventArgs.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (value == itemsSource)
                    return;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= SourceChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged += SourceChanged;
                ReadItems();
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        void ReadItems()
        {
            Items.Clear();
            if (itemsSource != null)
                foreach (object item in itemsSource)
                    Items.Add(item);
        }

        void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReadItems();
            if (e.Action == NotifyCollectionChangedAction.Reset)
                SelectedIndex = -1;
            else if (e.Action == NotifyCollectionChangedAction.Remove && selectedIndex == e.OldStartingIndex)
                SelectedIndex = -1;
            else if (e.Action == NotifyCollectionChangedAction.Remove && selectedIndex > e.OldStartingIndex)
                selectedIndex--;
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; private set; }
        public Exception Exception { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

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

// Namespaces that the app's files import and use nothing of.
namespace System.Windows.Documents
{
    public class TextElement : DependencyObject
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke : DependencyObject
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
    }
}

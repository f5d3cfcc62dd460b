// Stand-in for the phone itself: the UI thread, the screen and the touch. It loads JokeDigger.dll,
// creates its App, opens the start page of WMAppManifest.xml, and whenever the app is idle prints the
// screen and reads one of: "tap N" (row N of the list), "press TEXT" (app bar button or menu
// item), "back". End of input closes the app. Tests drive the same class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    public sealed class PhoneHost : IDisposable
    {
        /// <summary>Where the screen, message boxes and the SMS composer are printed.</summary>
        public static TextWriter Out = Console.Out;
        internal static PhoneHost Current;

        readonly UiThread ui = new UiThread();

        public bool Closed { get; private set; }

        /// <summary>
        /// Starts the app of appAssembly with isolatedStorage (created if missing) as the current
        /// directory, and waits until the start page is shown.
        /// </summary>
        public static PhoneHost Start(Assembly appAssembly, string isolatedStorage)
        {
            Directory.CreateDirectory(isolatedStorage);
            Directory.SetCurrentDirectory(isolatedStorage);
            var phone = new PhoneHost();
            Current = phone;
            phone.ui.Failed += phone.OnUnhandled;
            phone.Run(() =>
            {
                Type appType = appAssembly.GetTypes().First(t => typeof(Application).IsAssignableFrom(t));
                Activator.CreateInstance(appType);
                PhoneApplicationService.Current.RaiseLaunching();
                XElement manifest;
                using (var stream = appAssembly.GetManifestResourceStream("WMAppManifest.xml"))
                    manifest = XElement.Load(stream);
                string start = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
                PhoneApplicationFrame.Current.Navigate(new Uri("/" + start, UriKind.Relative));
            });
            return phone;
        }

        /// <summary>Runs action on the UI thread, then waits until the app is idle.</summary>
        public void Run(Action action)
        {
            ui.Post(_ => action(), null);
            ui.WaitIdle();
        }

        public void Tap(int row)
        {
            Run(() =>
            {
                ListBox list = Page.Elements.SelectMany(Tree).OfType<ListBox>().FirstOrDefault();
                if (list != null && row >= 1 && row <= list.Items.Count)
                    list.SelectedIndex = row - 1;
            });
        }

        public void Press(string text)
        {
            Run(() =>
            {
                ApplicationBarMenuItem item = AppBarItems().FirstOrDefault(i => i.Text == text);
                if (item != null)
                    item.RaiseClick();
            });
        }

        public void Back()
        {
            Run(() => PhoneApplicationFrame.Current.GoBack());
        }

        /// <summary>Closes the app as the phone does: Closing, then nothing more runs.</summary>
        public void Close()
        {
            if (Closed)
                return;
            Closed = true;
            PhoneApplicationService.Current.RaiseClosing();
            ui.Stop();
        }

        void OnUnhandled(Exception ex)
        {
            if (Application.Current.RaiseUnhandledException(ex))
                return;
            Closed = true;
            ui.Stop();
        }

        PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)PhoneApplicationFrame.Current.Content; }
        }

        IEnumerable<ApplicationBarMenuItem> AppBarItems()
        {
            var bar = Page.ApplicationBar;
            return bar == null ? Enumerable.Empty<ApplicationBarMenuItem>()
                : bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>());
        }

        static IEnumerable<UIElement> Tree(UIElement element)
        {
            return new[] { element }.Concat(element.Elements.SelectMany(Tree));
        }

        /// <summary>The page as text: its name, its texts, its list rows numbered from 1, its app bar.</summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            if (Closed)
                return "(the app has closed)" + Environment.NewLine;
            Run(() =>
            {
                screen.AppendLine("=== " + Page.GetType().Name + " ===");
                foreach (UIElement element in Page.Elements.SelectMany(Tree))
                {
                    var text = element as TextBlock;
                    var list = element as ListBox;
                    if (text != null && !string.IsNullOrEmpty(text.Text))
                        screen.AppendLine(text.Text.TrimEnd());
                    if (list != null)
                        for (int i = 0; i < list.Items.Count; i++)
                            screen.AppendLine(string.Format("{0,3}. {1}", i + 1, Row(list.ItemTemplate, list.Items[i])));
                }
                var bar = Page.ApplicationBar;
                if (bar != null && bar.Buttons.Count > 0)
                    screen.AppendLine("[buttons] " + string.Join(" | ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(b => b.Text)));
                if (bar != null && bar.MenuItems.Count > 0)
                    screen.AppendLine("[menu] " + string.Join(" | ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(b => b.Text)));
            });
            return screen.ToString();
        }

        // A row shows the values that its template binds ("{Binding Name}"), an image by its file name.
        static string Row(DataTemplate template, object item)
        {
            if (template == null)
                return item.ToString();
            var values = new List<string>();
            foreach (XAttribute binding in template.Xaml.DescendantsAndSelf().Attributes().Where(a => a.Value.StartsWith("{Binding ")))
            {
                string name = binding.Value.Substring(9).TrimEnd('}').Trim();
                object value = item.GetType().GetProperty(name).GetValue(item);
                var image = value as BitmapImage;
                values.Add(image != null ? "[" + Path.GetFileName(image.UriSource.OriginalString) + "]" : value + "");
            }
            return string.Join("  ", values).Replace(Environment.NewLine, " ");
        }

        public void Dispose()
        {
            if (!Closed)
                Run(Close);
        }

        // The setting PHONE_ISOSTORE names the isolated-storage folder.
        static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            string isolatedStorage = Environment.GetEnvironmentVariable("PHONE_ISOSTORE")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "phone-isostore", "JokeDigger");
            Assembly app = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JokeDigger.dll"));
            using (PhoneHost phone = Start(app, isolatedStorage))
            {
                string line;
                while (true)
                {
                    Out.Write(phone.Screen());
                    if (phone.Closed)
                        return 0;
                    Out.Write("> ");
                    line = Console.ReadLine();
                    if (line == null)
                        break;
                    string[] words = line.Trim().Split(new[] { ' ' }, 2);
                    int row;
                    if (words[0] == "tap" && words.Length == 2 && int.TryParse(words[1], out row))
                        phone.Tap(row);
                    else if (words[0] == "press" && words.Length == 2)
                        phone.Press(words[1]);
                    else if (words[0] == "back")
                        phone.Back();
                    else
                        Out.WriteLine("type: tap N | press TEXT | back");
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The phone's UI thread: runs posted work in order on one thread whose SynchronizationContext
    /// this is, and counts the operations under way (a WebClient download), so that the host knows
    /// when the app is idle.
    /// </summary>
    internal sealed class UiThread : SynchronizationContext
    {
        readonly Queue<KeyValuePair<SendOrPostCallback, object>> work = new Queue<KeyValuePair<SendOrPostCallback, object>>();
        int operations;
        bool running, stopped;

        public event Action<Exception> Failed;

        public UiThread()
        {
            new Thread(Loop) { IsBackground = true, Name = "UI" }.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (work)
            {
                if (stopped)
                    return;
                work.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
                Monitor.PulseAll(work);
            }
        }

        public override void OperationStarted()
        {
            lock (work)
                operations++;
        }

        public override void OperationCompleted()
        {
            lock (work)
            {
                operations--;
                Monitor.PulseAll(work);
            }
        }

        public void Stop()
        {
            lock (work)
            {
                stopped = true;
                work.Clear();
                Monitor.PulseAll(work);
            }
        }

        public void WaitIdle()
        {
            lock (work)
                while (!stopped && (running || work.Count > 0 || operations > 0))
                    Monitor.Wait(work);
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                KeyValuePair<SendOrPostCallback, object> next;
                lock (work)
                {
                    running = false;
                    Monitor.PulseAll(work);
                    while (work.Count == 0)
                        Monitor.Wait(work);
                    next = work.Dequeue();
                    running = true;
                }
                try
                {
                    next.Key(next.Value);
                }
                catch (Exception ex)
                {
                    Failed(ex is TargetInvocationException ? ex.InnerException : ex);
                }
            }
        }
    }
}

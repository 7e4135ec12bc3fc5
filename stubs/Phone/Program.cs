// Stands in for the phone: what the app's Android platform project does at start (MainActivity: Forms and popups
// initialised, the DependencyService implementations registered, LoadApplication(new App()) on the UI thread), and the
// phone's screen and touch: it prints the screen as text after each command and takes commands typed or piped in.
// Usage: Phone [SERVER_API_ADDRESS (default http://127.0.0.1:5080/api/)] [--settings FILE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CALRENIA;
using CALRENIA.Crosses;
using CALRENIA.UWP.Interfaces;
using Plugin.Media;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace Phone
{
    public static class Handset
    {
        public const string Help = "commands: tap X | type X TEXT | pick X ITEM|DATE | check X [off] | back | answer BUTTON | scan TEXT | photo [FILE] | sign"
            + " | gps LAT LON | gps off | network on|off | wait SECONDS | show | quit   (X: an x:Name or a [number] of the screen)";

        static readonly List<string> notices = new List<string>();

        // True once the app has closed itself (IBuildVersion.CloseApplication, or back on its first page).
        public static bool Closed { get; private set; }

        // The address the browser shows while it is in front of the app (back returns to the app).
        public static string Browser { get; private set; }

        static Handset()
        {
            FormsPlatform.UriOpened += uri => { Browser = uri.AbsoluteUri; Notice("the browser opened " + uri); };
            FormsPlatform.UnhandledException += Threw;
            PopupNavigation.PhonePushed += popup => Notice("popup " + popup.GetType().Name + ": " + string.Join(" | ",
                FormsPlatform.Walk(popup).Select(e => e.Element).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t))));
        }

        static void Threw(Exception ex) => Notice("the app threw " + ex.GetType().Name + ": " + ex.Message);

        internal static void Close() => Closed = true;

        internal static void Notice(string text)
        {
            lock (notices)
                notices.Add(text);
        }

        // The platform's start, shared by the Phone and the tests: the settings file, the server's addresses, the
        // DependencyService implementations, the popup layer, then new App() started on the UI thread.
        public static App Boot(string apiAddress, string settingsFile)
        {
            Closed = false;
            Browser = null;
            lock (notices)
                notices.Clear();
            CrossSettings.FilePath = settingsFile;
            SecureStorage.PhoneFilePath = settingsFile + ".secure";
            var api = new Uri(apiAddress.EndsWith("/") ? apiAddress : apiAddress + "/");
            Settings.BaseURL = api.AbsoluteUri;
            Settings.BaseWebEPOD = new Uri(api, "../epod/").AbsoluteUri;
            Settings.SafetyURL = new Uri(api, "../safety/").AbsoluteUri;
            DependencyService.Register<IBuildVersion, BuildVersion>();
            DependencyService.Register<INotificationInstance, NotificationInstance>();
            DependencyService.Register<ILocSettings, LocSettings>();
            DependencyService.Register<IDeviceInfoService, DeviceInfoService>();
            DependencyService.Register<IGPS, Gps>();
            return FormsPlatform.Run(() =>
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                var app = new App();
                FormsPlatform.LoadApplication(app);
                return app;
            });
        }

        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            var api = "http://127.0.0.1:5080/api/";
            var settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CALRENIA", "settings.json");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--settings" && i + 1 < args.Length)
                    settings = args[++i];
                else
                    api = args[i];
            }
            Console.WriteLine("Phone: server " + api + ", settings " + settings);
            Console.WriteLine(Help);
            Boot(api, settings);
            Console.WriteLine(Screen());
            Settle();
            if (!Closed)
                Console.WriteLine(Screen());
            string line;
            while (!Closed && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#"))
                    continue;
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                if (line == "quit")
                    return;
                try
                {
                    Do(line);
                }
                catch (ArgumentException ex)
                {
                    Console.WriteLine(ex.Message);
                    continue;
                }
                catch (Exception ex)
                {
                    Threw(ex);
                }
                Settle();
                if (!Closed)
                    Console.WriteLine(Screen());
            }
            if (Closed)
                Console.WriteLine("The app closed.");
        }

        // Waits until the app has nothing left to do (or waits on the user), at most 30 s.
        public static void Settle() => FormsPlatform.WaitIdle(30000);

        // One command; a mistake (unknown command or name, nothing to touch) throws ArgumentException and changes nothing.
        public static void Do(string line)
        {
            var words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var parts = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1] : "";
            switch (words[0])
            {
                case "tap":
                    if (!FormsPlatform.Tap(Touchable(rest)))
                        throw new ArgumentException("Nothing happens: " + rest + " takes no tap.");
                    break;
                case "type":
                    if (!(Touchable(parts.FirstOrDefault()) is InputView input))
                        throw new ArgumentException(parts[0] + " takes no text.");
                    FormsPlatform.Type(input, arg);
                    break;
                case "pick":
                    var target = Touchable(parts.FirstOrDefault());
                    if (target is Picker picker)
                    {
                        var index = picker.Items.IndexOf(arg);
                        if (index < 0 && int.TryParse(arg, out var k) && k >= 1 && k <= picker.Items.Count)
                            index = k - 1;
                        if (index < 0)
                            throw new ArgumentException(parts[0] + " has no item " + arg + ": " + string.Join(", ", picker.Items));
                        FormsPlatform.Pick(picker, index);
                    }
                    else if (target is ListView list && int.TryParse(arg, out var row) && row >= 1 && row <= FormsPlatform.Run(() => list.Cells.Count))
                        FormsPlatform.TapRow(list, row - 1);
                    else if (target is DatePicker day && DateTime.TryParseExact(arg, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        FormsPlatform.PickDate(day, date);
                    else
                        throw new ArgumentException("pick takes a picker and one of its items, a date picker and a date (yyyy-MM-dd), or a list and a row number from 1.");
                    break;
                case "check":
                    var on = parts.Length < 2 || arg != "off";
                    if (!(Touchable(parts.FirstOrDefault()) is CheckBox box))
                        throw new ArgumentException(parts[0] + " is no check box.");
                    FormsPlatform.Check(box, on);
                    break;
                case "back":
                    if (Browser != null)
                        Browser = null;
                    else if (!FormsPlatform.Back())
                        Close();
                    break;
                case "answer":
                    if (FormsPlatform.Alerts.Count == 0)
                        throw new ArgumentException("No alert is shown.");
                    FormsPlatform.Answer(rest);
                    break;
                case "scan":
                    var scanner = Top().OfType<ZXingScannerView>().FirstOrDefault() ?? throw new ArgumentException("No scanner is on the screen.");
                    // The scanned text is always reported as a QR code with no raw bytes or result
                    // points, whatever code a real scanner would have read.
                    if (!FormsPlatform.Run(() => scanner.RaiseScanResult(new ZXing.Result(rest, null, null, ZXing.BarcodeFormat.QR_CODE))))
                        throw new ArgumentException("The scanner is not scanning.");
                    break;
                case "photo":
                    if (rest != "" && !File.Exists(rest))
                        throw new ArgumentException("No file " + rest + ".");
                    CrossMedia.PhonePhotoPath = rest == "" ? null : Path.GetFullPath(rest);
                    Notice("the camera's next picture: " + (rest == "" ? "a blank image" : rest));
                    break;
                case "sign":
                    var pad = Top().OfType<SignaturePadView>().FirstOrDefault() ?? throw new ArgumentException("No signature pad is on the screen.");
                    // The pad always gets the same single sine-shaped stroke of 60 points instead
                    // of anything a user draws.
                    FormsPlatform.Run(() => pad.Strokes = new[] { Enumerable.Range(0, 60).Select(i => new Point(10 + 4 * i, 50 + 30 * Math.Sin(i / 4.0))).ToList() });
                    break;
                case "gps":
                    var at = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (rest == "off")
                        Geolocation.PhoneLocation = null;
                    else if (at.Length == 2 && double.TryParse(at[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                        && double.TryParse(at[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                        Geolocation.PhoneLocation = new Location(lat, lon);
                    else
                        throw new ArgumentException("gps LAT LON (e.g. gps 14.5289 100.9108) or gps off.");
                    break;
                case "network":
                    if (rest != "on" && rest != "off")
                        throw new ArgumentException("network on or network off.");
                    Connectivity.PhoneOnline = rest == "on";
                    break;
                case "wait":
                    if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                        throw new ArgumentException("wait SECONDS.");
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    break;
                case "show":
                    break;
                default:
                    throw new ArgumentException("Unknown command " + words[0] + ". " + Help);
            }
        }

        // ---- the screen ----

        sealed class Shown
        {
            public Element Element;
            public string Line;
            public int Number;
            public bool OnTop;
        }

        // The page, then each popup over it: every visible named element, and the unnamed views that are not layouts,
        // numbered. Only the top layer (the last popup, else the page) takes touches.
        static List<Shown> Layers() => FormsPlatform.Run(() =>
        {
            var shown = new List<Shown>();
            var app = Application.Current;
            if (app == null)
                return shown;
            var page = app.MainPage;
            while (page is NavigationPage nav && nav.CurrentPage != null)
                page = nav.CurrentPage;
            var layers = new List<Page> { page };
            layers.AddRange(PopupNavigation.Instance.PopupStack);
            int n = 0;
            for (int i = 0; i < layers.Count; i++)
            {
                var top = i == layers.Count - 1;
                var title = layers[i].GetType().Name + (string.IsNullOrEmpty(layers[i].Title) ? "" : ": " + layers[i].Title);
                shown.Add(new Shown { Element = layers[i], Line = i == 0 ? "=== " + title + " ===" : "--- popup " + title + " ---" });
                var depths = new Stack<int>();
                foreach (var (e, depth) in FormsPlatform.Walk(layers[i]).Skip(1))
                {
                    while (depths.Count > 0 && depths.Peek() >= depth)
                        depths.Pop();
                    if (e.StyleId == null && (e is Layout || e is Page || !(e is View || e is Cell)))
                        continue;
                    depths.Push(depth);
                    var item = new Shown { Element = e, OnTop = top, Number = e.StyleId == null || InRow(e) ? ++n : 0 };
                    item.Line = new string(' ', 2 * depths.Count) + (item.Number > 0 ? "[" + n + "] " : "") + FormsPlatform.Describe(e);
                    shown.Add(item);
                }
            }
            return shown;
        });

        // Rows of a list repeat their x:Names, so what lies in a row is numbered too.
        static bool InRow(Element e) => e.Parent != null && (e.Parent is Cell || InRow(e.Parent));

        static IEnumerable<Element> Top() => Layers().Where(s => s.OnTop).Select(s => s.Element);

        // What the phone shows: the page and popups, the alert waiting for an answer, the browser, and what happened.
        public static string Screen()
        {
            var text = new StringBuilder();
            lock (notices)
            {
                foreach (var n in notices)
                    text.AppendLine("(" + n + ")");
                notices.Clear();
            }
            foreach (var s in Layers())
                text.AppendLine(s.Line);
            foreach (var a in FormsPlatform.Alerts)
                text.AppendLine("--- alert: " + a + " ---");
            if (Browser != null)
                text.AppendLine("--- browser: " + Browser + " (back returns to the app) ---");
            return text.ToString().TrimEnd();
        }

        // The element named (x:Name) or numbered so on the screen; it must be on the top layer and enabled.
        public static Element Touchable(string nameOrNumber)
        {
            if (string.IsNullOrEmpty(nameOrNumber))
                throw new ArgumentException("Which element? " + Help);
            if (FormsPlatform.Alerts.Count > 0)
                throw new ArgumentException("An alert waits for an answer.");
            var all = Layers();
            var hits = int.TryParse(nameOrNumber, out var n) ? all.Where(s => s.Number == n) : all.Where(s => s.Element.StyleId == nameOrNumber);
            var hit = hits.FirstOrDefault(s => s.OnTop) ?? hits.FirstOrDefault()
                ?? throw new ArgumentException("No " + nameOrNumber + " on the screen.");
            if (!hit.OnTop)
                throw new ArgumentException(nameOrNumber + " is under the popup.");
            if (FormsPlatform.Run(() =>
            {
                for (var e = hit.Element; e != null && !(e is Page); e = e.Parent)
                    if (e is VisualElement v && !v.IsEnabled)
                        return true;
                return false;
            }))
                throw new ArgumentException(nameOrNumber + " is disabled.");
            return hit.Element;
        }
    }
}

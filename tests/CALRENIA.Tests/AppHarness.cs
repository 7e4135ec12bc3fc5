// AppHarness: a fresh phone against a fresh TMS server, for the job tests (one per test, `using var h = ...`):
//   new AppHarness(store => ...)  starts stubs/TmsServer in-process on a free port from its seed (the optional action
//                                 edits the Store first), resets the phone's devices and takes a new settings file;
//   Boot() / Restart()            start the app exactly as the Phone does (Handset.Boot) and wait past the 3 s splash;
//   Login(user[, password])       types into Login, taps btnLogin and waits for DriverHome (seeded password: 1234);
//   WaitPage<T>(), WaitFor(cond, what)   wait (20 s at most, failing with the screen) for a page or a condition;
//   Tap(name), Type(name, text), Answer(button), Do("scan X" | "gps 14.5 100.9" | any Phone command), TapText(text)
//                                 touch as the Phone does and wait until the app is idle;
//   Shows(command, texts)         does the command and waits until popups have shown every text (a toast goes by itself);
//   Page (the page under any popup), Popups, Find<T>(name), All<T>(), Text(name), Visible(name), Screen (the Phone's print);
//   Store (lock it while reading, or Read(store => ...)), Api.
// The UI thread, Application.Current and the popup stack are process-wide, so the tests run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Phone;
using Plugin.Media;
using Plugin.Permissions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TmsServer;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CALRENIA.Tests
{
    public sealed class AppHarness : IDisposable
    {
        readonly WebApplication server;
        public readonly Store Store;
        public readonly string Api;
        readonly List<string> shown = new List<string>();
        /// <summary>
        /// A settings file of its own per harness, so tests share none; Restart keeps it, and
        /// Dispose deletes it with its ".secure" sibling.
        /// </summary>
        readonly string settingsFile = Path.Combine(Path.GetTempPath(), "calrenia-test-" + Guid.NewGuid().ToString("N") + ".json");

        public AppHarness(Action<Store> seed = null)
        {
            // Port 0 lets the server take a free port, so each harness gets its own server and
            // Store.
            server = TmsHost.Start(0);
            Api = TmsHost.Address(server);
            Store = TmsHost.StoreOf(server);
            // The seed runs under the same Store lock that Read and the tests take.
            lock (Store)
                seed?.Invoke(Store);
            // Every phone device is reset here: no position, online, no photo, camera not
            // cancelled and no remembered permission answers.
            Geolocation.PhoneLocation = null;
            Connectivity.PhoneOnline = true;
            CrossMedia.PhonePhotoPath = null;
            CrossMedia.PhoneCancels = false;
            lock (CrossPermissions.PhoneAnswers)
                CrossPermissions.PhoneAnswers.Clear();
            // Popups are recorded as they are pushed, so a toast that closes before WaitFor polls
            // still counts in Shows.
            PopupNavigation.PhonePushed += Record;
        }

        void Record(PopupPage popup)
        {
            lock (shown)
                shown.AddRange(Labels(popup));
        }

        static IEnumerable<string> Labels(Page popup) =>
            FormsPlatform.Walk(popup).Select(x => (x.Element as Label)?.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();

        public void Shows(string command, params string[] texts)
        {
            // Contains("") matches every label, so an empty text would let Shows pass without any
            // popup.
            Xunit.Assert.DoesNotContain("", texts);
            // Cleared before the command, so texts from earlier popups cannot satisfy this one.
            lock (shown)
                shown.Clear();
            Handset.Do(command);
            WaitFor(() =>
            {
                // Popups still on the stack plus those pushed and already gone since the command.
                var seen = Popups.SelectMany(Labels).ToList();
                lock (shown)
                    seen.AddRange(shown);
                return texts.All(t => seen.Any(l => l.Contains(t)));
            }, string.Join(" / ", texts));
        }

        public AppHarness Boot()
        {
            FormsPlatform.Reset();
            Handset.Boot(Api, settingsFile);
            Settle();
            return this;
        }

        // The phone closes the app and opens it again (same settings).
        public AppHarness Restart()
        {
            // Let the running app go idle before it is booted again over the same settings file.
            Settle();
            return Boot();
        }

        public AppHarness Login(string user, string password = "1234")
        {
            WaitPage<Views.Login>();
            Type("txtUserName", user);
            Type("txtPassword", password);
            Tap("btnLogin");
            WaitPage<Views.DriverHome>();
            return this;
        }

        public static void Settle() => Handset.Settle();

        public Page Page => FormsPlatform.Run(() =>
        {
            var p = Application.Current?.MainPage;
            // Nested NavigationPages are unwrapped down to the page actually shown.
            while (p is NavigationPage n && n.CurrentPage != null)
                p = n.CurrentPage;
            return p;
        });

        public IReadOnlyList<PopupPage> Popups => PopupNavigation.Instance.PopupStack;

        public string Screen => Handset.Screen();

        public void WaitFor(Func<bool> condition, string what, int timeoutMs = 20000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            // The condition is checked through FormsPlatform.Run, every 50 ms; past the timeout it
            // throws with the screen attached.
            while (!FormsPlatform.Run(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Waited for " + what + ". The screen:\n" + Screen);
                Thread.Sleep(50);
            }
            // Settle after the condition holds, so the next step starts on an idle app.
            Settle();
        }

        public T WaitPage<T>() where T : Page
        {
            WaitFor(() => Page is T, typeof(T).Name);
            return (T)Page;
        }

        public void Do(string command)
        {
            Handset.Do(command);
            Settle();
        }

        public void Tap(string name) => Do("tap " + name);

        public void Type(string name, string text) => Do("type " + name + " " + text);

        public void Answer(string button) => Do("answer " + button);

        // Taps the button or label showing `text` on the top popup (else the page).
        public void TapText(string text)
        {
            // The popup stack ends with the top popup; with no popup the page is searched.
            var top = (Page)Popups.LastOrDefault() ?? Page;
            var hit = FormsPlatform.Run(() => FormsPlatform.Walk(top).Select(x => x.Element)
                .FirstOrDefault(e => (e as Button)?.Text == text || (e as Label)?.Text == text));
            // It also fails when the element is found but FormsPlatform.Tap refuses it.
            if (hit == null || !FormsPlatform.Tap(hit))
                throw new ArgumentException("Nothing to tap shows " + text + ". The screen:\n" + Screen);
            Settle();
        }

        // The element named so on the top popup, else on the page (shown or not).
        public T Find<T>(string name) where T : Element => FormsPlatform.Run(() =>
            Popups.Reverse().Cast<Page>().Append(Page).SelectMany(p => FormsPlatform.Walk(p, false)).Select(x => x.Element)
                .OfType<T>().FirstOrDefault(e => e.StyleId == name)) ?? throw new ArgumentException("No " + name + ". The screen:\n" + Screen);

        // The shown elements of kind T on the page (not on the popups).
        public List<T> All<T>() where T : Element => FormsPlatform.Run(() => FormsPlatform.Walk(Page).Select(x => x.Element).OfType<T>().ToList());

        public T Read<T>(Func<Store, T> read)
        {
            lock (Store)
                return read(Store);
        }

        public string Text(string name)
        {
            var e = Find<Element>(name);
            return FormsPlatform.Run(() => (e as Label)?.Text ?? (e as Button)?.Text ?? (e as InputView)?.Text);
        }

        // Shown: it and every element around it are visible.
        public bool Visible(string name) => FormsPlatform.Run(() =>
            Popups.Cast<Page>().Append(Page).SelectMany(p => FormsPlatform.Walk(p)).Any(x => x.Element.StyleId == name));

        public void Dispose()
        {
            // Unsubscribed first, so popups closed below are not recorded into this harness.
            PopupNavigation.PhonePushed -= Record;
            Settle();
            FormsPlatform.Run(() =>
            {
                // The popup stack is process-wide; it is emptied so the next test starts with
                // none.
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
            });
            FormsPlatform.Reset();
            TmsHost.Stop(server);
            File.Delete(settingsFile);
            File.Delete(settingsFile + ".secure");
        }
    }
}

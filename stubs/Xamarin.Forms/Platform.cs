// Stands in for the Xamarin.Forms platform side (what Xamarin.Forms.Platform.Android does on a phone).
// FormsPlatform is the hook the Phone and the tests use:
// - UI thread: one thread with a SynchronizationContext; Post, Run/Run<T> (run there and wait), WaitIdle (queue empty and
//   no async void work pending, or an alert waits), StartTimer (real time, ticks on the UI thread), UnhandledExceptions.
// - LoadApplication(app): starts the app (OnStart, MainPage appears). CurrentPage: top popup, else the shown page.
// - Alerts: Alerts (pending DisplayAlert/DisplayActionSheet), Answer(button text); AlertShown event.
// - Touch: Tap, Type, Complete, Check, Pick, PickDate, TapRow, Navigate (WebView), Scroll, Back; all run on the UI thread.
// - Popups (the Rg stand-in registers): PopupStack (open popups, bottom first) and PopPopup (removes the given top one).
// - Walk(root): the visual tree with depths; Describe(element): "Kind name: text".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public sealed class PendingAlert
    {
        internal readonly TaskCompletionSource<string> Result = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Page Page { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string Accept { get; internal set; }
        public string Cancel { get; internal set; }

        // The buttons in screen order.
        public IReadOnlyList<string> Buttons { get; internal set; }

        public override string ToString() => $"[{Title}] {Message} ({string.Join(" | ", Buttons)})";
    }

    public static class FormsPlatform
    {
        sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref _ops);
            public override void OperationCompleted() => Interlocked.Decrement(ref _ops);
            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly List<PendingAlert> AlertList = new List<PendingAlert>();
        static readonly List<Timer> Timers = new List<Timer>();
        static readonly object Gate = new object();
        static Thread _thread;
        static int _ops, _busy;
        static VisualElement _focused;

        public static double ScreenWidth { get; set; } = 411;
        public static double ScreenHeight { get; set; } = 683;
        public static double NavigationBarHeight { get; set; } = 56;

        public static Func<IReadOnlyList<Page>> PopupStack { get; set; }
        public static Func<Page, Task> PopPopup { get; set; }

        public static event Action<PendingAlert> AlertShown;
        public static event Action<Uri> UriOpened;
        public static event Action<Exception> UnhandledException;

        public static readonly List<Exception> UnhandledExceptions = new List<Exception>();

        public static bool IsUiThread => Thread.CurrentThread == _thread;

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var a in Queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    lock (UnhandledExceptions)
                        UnhandledExceptions.Add(ex);
                    UnhandledException?.Invoke(ex);
                }
                finally
                {
                    Interlocked.Decrement(ref _busy);
                }
            }
        }

        static void Enqueue(Action a)
        {
            lock (Gate)
                if (_thread == null)
                {
                    _thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
                    _thread.Start();
                }
            Interlocked.Increment(ref _busy);
            Queue.Add(a);
        }

        // Queues work for the UI thread (Device.BeginInvokeOnMainThread).
        public static void Post(Action action) => Enqueue(action);

        // Runs inline on the UI thread (or when none runs yet), else posts.
        internal static void OnUi(Action action)
        {
            if (_thread == null || IsUiThread)
                action();
            else
                Post(action);
        }

        // Runs on the UI thread and waits for it; exceptions come back to the caller.
        public static T Run<T>(Func<T> func)
        {
            if (IsUiThread)
                return func();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action action) => Run(() => { action(); return true; });

        // Nothing queued or running, and no async void work pending (unless it waits on an alert).
        public static bool IsIdle => Volatile.Read(ref _busy) == 0 && (Volatile.Read(ref _ops) <= 0 || Alerts.Count > 0);

        public static bool WaitIdle(int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            for (var quiet = 0; DateTime.UtcNow < end; Thread.Sleep(10))
                if ((quiet = IsIdle ? quiet + 1 : 0) >= 3)
                    return true;
            return false;
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => Post(() =>
            {
                if (callback())
                    t.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (Timers)
                        if (Timers.Remove(t))
                            t.Dispose();
            }), null, Timeout.Infinite, Timeout.Infinite);
            lock (Timers)
                Timers.Add(t);
            t.Change(interval, Timeout.InfiniteTimeSpan);
        }

        internal static void OpenUri(Uri uri) => UriOpened?.Invoke(uri);

        // Forgets the running app between tests: app, timers, subscriptions, alerts, errors, focus.
        public static void Reset()
        {
            lock (Timers)
            {
                Timers.ForEach(t => t.Dispose());
                Timers.Clear();
            }
            lock (AlertList)
                AlertList.Clear();
            lock (UnhandledExceptions)
                UnhandledExceptions.Clear();
            MessagingCenter.Clear();
            Application.Current = null;
            _focused = null;
        }

        public static void LoadApplication(Application application) => Run(() =>
        {
            Application.Current = application;
            application.SendStart();
        });

        public static Page CurrentPage => Run(() =>
        {
            var popups = PopupStack?.Invoke();
            if (popups != null && popups.Count > 0)
                return popups[popups.Count - 1];
            var p = Application.Current?.MainPage;
            while (p is NavigationPage n && n.CurrentPage != null || p is Shell s && s.CurrentPage != null)
                p = (p as NavigationPage)?.CurrentPage ?? ((Shell)p).CurrentPage;
            return p;
        });

        // A page came on screen: its root page is laid out to the screen, which sizes the pages shown inside it.
        internal static void PageShown(Page page)
        {
            Element root = page;
            while (root.Parent != null && !(root.Parent is Application))
                root = root.Parent;
            if (root is Page p)
                Post(() => p.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight)));
        }

        // Gives `page` its size (OnSizeAllocated, SizeChanged); the screen size when none is given.
        public static void Allocate(Page page, double width = -1, double height = -1)
            => Run(() => page.Layout(new Rectangle(0, 0, width < 0 ? ScreenWidth : width, height < 0 ? ScreenHeight : height)));

        // ---- alerts ----

        public static IReadOnlyList<PendingAlert> Alerts
        {
            get
            {
                lock (AlertList)
                    return AlertList.ToList();
            }
        }

        internal static Task<string> Ask(Page page, string title, string message, string accept, string cancel, string destruction, string[] buttons)
        {
            var list = new[] { destruction }.Concat(buttons ?? new string[0]).Concat(new[] { accept, cancel }).Where(b => b != null).ToList();
            var a = new PendingAlert { Page = page, Title = title, Message = message, Accept = accept, Cancel = cancel, Buttons = list };
            lock (AlertList)
                AlertList.Add(a);
            AlertShown?.Invoke(a);
            return a.Result.Task;
        }

        // Presses a button of the topmost alert, matched by text (case-insensitive).
        public static void Answer(string button)
        {
            PendingAlert a;
            lock (AlertList)
            {
                a = AlertList.LastOrDefault() ?? throw new InvalidOperationException("No alert is shown.");
                button = a.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ArgumentException($"The alert has no button \"{button}\": {a}");
                AlertList.Remove(a);
            }
            a.Result.SetResult(button);
        }

        // ---- touch ----

        // A tap on a button, a check box, an entry (focus), a view with tap gestures (or inside one), or a list row.
        public static bool Tap(Element element) => Run(() =>
        {
            if (element is VisualElement { InputTransparent: true })
                return false;
            switch (element)
            {
                case Button b:
                    b.SendClicked();
                    return true;
                case CheckBox c:
                    c.IsChecked = !c.IsChecked;
                    return true;
                case InputView iv:
                    SetFocus(iv);
                    return true;
            }
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is View v)
                {
                    var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    taps.ForEach(t => t.SendTapped(v));
                    if (taps.Count > 0)
                        return true;
                }
                if (e is Cell cell && e.Parent is ListView list)
                {
                    list.NotifyRowTapped(list.Cells.ToList().IndexOf(cell));
                    return true;
                }
            }
            return false;
        });

        internal static void SetFocus(VisualElement element)
        {
            if (element == _focused)
                return;
            var old = _focused;
            _focused = element;
            old?.SetFocused(false);
            element?.SetFocused(true);
        }

        // Typing into an Entry/Editor: focuses it (Focused), sets Text (TextChanged), with complete presses Enter (Completed).
        public static void Type(InputView input, string text, bool complete = false) => Run(() =>
        {
            SetFocus(input);
            input.Text = text;
            if (complete)
                input.SendCompleted();
        });

        public static void Complete(InputView input) => Run(input.SendCompleted);

        // Focus leaves the focused element (Unfocused), as a tap elsewhere does.
        public static void Unfocus() => Run(() => SetFocus(null));

        public static void Check(CheckBox box, bool value) => Run(() => box.IsChecked = value);

        public static void Pick(Picker picker, int index) => Run(() => picker.SelectedIndex = index);

        public static void Pick(Picker picker, string itemText) => Run(() =>
        {
            var i = picker.Items.IndexOf(itemText);
            picker.SelectedIndex = i >= 0 ? i : throw new ArgumentException($"The picker has no item \"{itemText}\"");
        });

        public static void PickDate(DatePicker picker, DateTime date) => Run(() => picker.Date = date);

        public static void TapRow(ListView list, int index) => Run(() => list.NotifyRowTapped(index));

        // The web view goes to `url`: Navigating (may be cancelled), then Navigated.
        public static bool Navigate(WebView web, string url, WebNavigationResult result = WebNavigationResult.Success) => Run(() =>
        {
            var source = new UrlWebViewSource { Url = url };
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            web.SendNavigating(args);
            if (!args.Cancel)
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
            return !args.Cancel;
        });

        public static void Scroll(ScrollView view, double y) => Run(() => view.SetScrolledPosition(view.ScrollX, y));

        // The hardware back button: the top popup first, else the MainPage (a NavigationPage pops when its page lets it).
        // False: nothing took it, so Android would close the app.
        public static bool Back()
        {
            var popups = PopupStack?.Invoke();
            if (popups != null && popups.Count > 0)
            {
                var top = popups[popups.Count - 1];
                if (!Run(top.SendBackButtonPressed))
                    Run(() => PopPopup?.Invoke(top));
                return true;
            }
            return Run(() => Application.Current?.MainPage?.SendBackButtonPressed() ?? false);
        }

        // ---- visual tree ----

        public static IEnumerable<(Element Element, int Depth)> Walk(Element root, bool visibleOnly = true)
        {
            var stack = new Stack<(Element, int)>();
            stack.Push((root, 0));
            while (stack.Count > 0)
            {
                var (e, d) = stack.Pop();
                if (visibleOnly && e is VisualElement ve && !ve.IsVisible)
                    continue;
                yield return (e, d);
                foreach (var c in e.LogicalChildren.Reverse())
                    if (!(c is GestureRecognizer) && (!(c is Page) || e is Page || e is ShellContent))
                        stack.Push((c, d + 1));
            }
        }

        public static string Describe(Element e)
        {
            string text;
            switch (e)
            {
                case Label l: text = l.Text; break;
                case Button b: text = b.Text; break;
                case Entry en when en.IsPassword: text = new string('*', en.Text?.Length ?? 0); break;
                case InputView iv: text = iv.Text ?? (iv.Placeholder == null ? null : $"({iv.Placeholder})"); break;
                case Picker p: text = p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : $"({p.Title}) [{string.Join(", ", p.Items)}]"; break;
                case CheckBox c: text = c.IsChecked ? "[x]" : "[ ]"; break;
                case DatePicker dp: text = dp.Date.ToString("d", CultureInfo.InvariantCulture); break;
                case Image i: text = i.Source?.ToString(); break;
                case WebView w: text = w.Source?.ToString(); break;
                case Page pg: text = pg.Title; break;
                default: text = null; break;
            }
            var kind = e.GetType().Name;
            return (e.StyleId == null ? kind : $"{kind} {e.StyleId}") + (text == null ? "" : ": " + text) + (e is VisualElement v && !v.IsEnabled ? " (disabled)" : "");
        }
    }
}

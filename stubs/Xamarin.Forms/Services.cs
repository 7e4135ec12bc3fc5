// Stands in for Xamarin.Forms: Device, MessagingCenter, DependencyService and Command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        /// <summary>
        /// This stub always reports Android, where Xamarin.Forms reports the platform the app is
        /// actually running on.
        /// </summary>
        public static string RuntimePlatform => Android;

        public static void BeginInvokeOnMainThread(Action action) => FormsPlatform.Post(action);

        public static void StartTimer(TimeSpan interval, Func<bool> callback) => FormsPlatform.StartTimer(interval, callback);

        [Obsolete("OpenUri is obsolete as of version 4.3.0. Use Launcher.OpenAsync (or CanOpenAsync, or TryOpenAsync) from Xamarin.Essentials instead.")]
        public static void OpenUri(Uri uri) => FormsPlatform.OpenUri(uri);

        /// <summary>
        /// This stub returns fixed sizes for every platform, where Xamarin.Forms asks the running
        /// platform for them.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes = false)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return typeof(Button).IsAssignableFrom(targetElementType) || typeof(Label).IsAssignableFrom(targetElementType) ? 14 : 18;
            }
        }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public object Source;
            public Action<object, object> Callback;
        }

        /// <summary>
        /// The stub holds strong references to subscribers and sources, so an object that never
        /// unsubscribes stays reachable from here. Xamarin.Forms keeps weak references to them.
        /// </summary>
        static readonly Dictionary<(string, Type, Type), List<Subscription>> Subs = new Dictionary<(string, Type, Type), List<Subscription>>();

        internal static void Clear()
        {
            lock (Subs)
                Subs.Clear();
        }

        static void Send(string message, Type senderType, Type argType, object sender, object args)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<Subscription> list;
            lock (Subs)
            {
                if (!Subs.TryGetValue((message, senderType, argType), out var l))
                    return;
                list = l.ToList();
            }
            foreach (var s in list)
            {
                lock (Subs)
                    if (!Subs.TryGetValue((message, senderType, argType), out var now) || !now.Contains(s))
                        continue;
                if (s.Source == null || s.Source == sender)
                    s.Callback(sender, args);
            }
        }

        static void Add(object subscriber, string message, Type senderType, Type argType, object source, Action<object, object> callback)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            lock (Subs)
            {
                var key = (message, senderType, argType);
                if (!Subs.TryGetValue(key, out var l))
                    Subs[key] = l = new List<Subscription>();
                l.Add(new Subscription { Subscriber = subscriber, Source = source, Callback = callback });
            }
        }

        static void Remove(object subscriber, string message, Type senderType, Type argType)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (Subs)
                if (Subs.TryGetValue((message, senderType, argType), out var l))
                    l.RemoveAll(s => s.Subscriber == subscriber);
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            Send(message, typeof(TSender), typeof(TArgs), sender, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));
            Send(message, typeof(TSender), null, sender, null);
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            Add(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a));
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            Add(subscriber, message, typeof(TSender), null, source, (s, a) => callback((TSender)s));
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance
    }

    public static class DependencyService
    {
        static readonly object Gate = new object();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        static readonly Dictionary<Type, Type> Map = new Dictionary<Type, Type>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (Gate)
                Map[typeof(T)] = typeof(TImpl);
        }

        /// <summary>
        /// This stub finds only types added through Register, where Xamarin.Forms also finds
        /// implementations marked with the Dependency assembly attribute.
        /// </summary>
        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (Gate)
            {
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && Instances.TryGetValue(typeof(T), out var inst))
                    return (T)inst;
                if (!Map.TryGetValue(typeof(T), out var impl))
                    return null;
                var o = (T)Activator.CreateInstance(impl);
                if (fetchTarget == DependencyFetchTarget.GlobalInstance)
                    Instances[typeof(T)] = o;
                return o;
            }
        }
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute((T)o)) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute((T)o)) { }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute) : this(execute, null) { }
        public Command(Action execute) : this(o => execute()) { }
        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute()) { }

        public Command(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);
        public void Execute(object parameter) => _execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}

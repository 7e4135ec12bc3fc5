// Stands in for Xamarin.Forms: pages, navigation, Application and Shell.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.P<Page, string>("Title");
        public static readonly BindableProperty PaddingProperty = BindableProperty.P<Page, Thickness>("Padding");
        public static readonly BindableProperty IsBusyProperty = BindableProperty.P<Page, bool>("IsBusy");

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        /// <summary>
        /// IsBusy only stores the value in this stub. Xamarin.Forms on Android also shows a busy
        /// indicator while a displayed page has it set.
        /// </summary>
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        internal bool HasAppeared;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public Task DisplayAlert(string title, string message, string cancel) => FormsPlatform.Ask(this, title, message, null, cancel, null, null);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return await FormsPlatform.Ask(this, title, message, accept, cancel, null, null) == accept;
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => FormsPlatform.Ask(this, title, null, null, cancel, destruction, buttons);


        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        protected virtual bool OnBackButtonPressed() => false;

        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public virtual void SendAppearing()
        {
            if (HasAppeared)
                return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            FormsPlatform.PageShown(this);
        }

        public virtual void SendDisappearing()
        {
            if (!HasAppeared)
                return;
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public override IEnumerable<Element> LogicalChildren
        {
            get
            {
                if (GetValue(NavigationPage.TitleViewProperty) is Element t)
                    yield return t;
            }
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.P<ContentPage, View>("Content", changed: Child);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public override IEnumerable<Element> LogicalChildren => Content == null ? base.LogicalChildren : base.LogicalChildren.Concat(new[] { Content });

        internal override void LayoutChildren(Rectangle bounds)
        {
            var p = Padding;
            Content?.Layout(new Rectangle(p.Left, p.Top, Math.Max(0, bounds.Width - p.HorizontalThickness), Math.Max(0, bounds.Height - p.VerticalThickness)));
        }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    // Page.Navigation: the nearest NavigationPage up the tree, else the MainPage's.
    sealed class NavigationProxy : INavigation
    {
        readonly Element _owner;

        public NavigationProxy(Element owner) { _owner = owner; }

        NavigationPage Nav
        {
            get
            {
                for (var e = _owner; e != null; e = e.Parent)
                    if (e is NavigationPage n)
                        return n;
                var main = Application.Current?.MainPage;
                if (main is NavigationPage mn)
                    return mn;
                if (main is Shell s && s.CurrentPage?.Parent is NavigationPage sn)
                    return sn;
                throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            }
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get
            {
                try
                {
                    return Nav.Stack.ToList();
                }
                catch (InvalidOperationException)
                {
                    return new Page[0];
                }
            }
        }

        public Task<Page> PopAsync() => Nav.PopAsync();
        public Task<Page> PopAsync(bool animated) => Nav.PopAsync(animated);
        public Task PopToRootAsync() => Nav.PopToRootAsync();
        public Task PushAsync(Page page) => Nav.PushAsync(page);
        public Task PushAsync(Page page, bool animated) => Nav.PushAsync(page, animated);
        public void RemovePage(Page page) => Nav.RemovePage(page);
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null, propertyChanged: Child);

        internal readonly List<Page> Stack = new List<Page>();

        public NavigationPage() { }

        public NavigationPage(Page root) { Push(root); }

        public Page CurrentPage => Stack.LastOrDefault();
        public Page RootPage => Stack.FirstOrDefault();

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static View GetTitleView(BindableObject bindable) => (View)bindable.GetValue(TitleViewProperty);
        public static void SetTitleView(BindableObject bindable, View value) => bindable.SetValue(TitleViewProperty, value);

        public override IEnumerable<Element> LogicalChildren => Stack.ToList();

        void Push(Page page)
        {
            // This stub refuses only a page that is already on this stack, and it takes over a
            // page that has another parent. Xamarin.Forms throws this error for any page that
            // already has a parent.
            if (Stack.Contains(page))
                throw new InvalidOperationException("Page must not already have a parent.");
            Stack.Add(page);
            page.Parent = this;
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// The animated flag is ignored, and the returned task is already complete. In
        /// Xamarin.Forms the task finishes only after the platform transition.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            var old = CurrentPage;
            Push(page);
            if (HasAppeared)
            {
                old?.SendDisappearing();
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            if (Stack.Count <= 1)
                return Task.FromResult<Page>(null);
            var page = CurrentPage;
            Stack.RemoveAt(Stack.Count - 1);
            if (HasAppeared)
            {
                page.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            page.Parent = null;
            return Task.FromResult(page);
        }

        public async Task PopToRootAsync()
        {
            while (Stack.Count > 1)
                await PopAsync(false);
        }

        public void RemovePage(Page page)
        {
            if (page == CurrentPage && page == RootPage)
                throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            if (page == CurrentPage)
            {
                PopAsync(false);
                return;
            }
            if (!Stack.Remove(page))
                throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            page.Parent = null;
        }

        public override void SendAppearing()
        {
            if (HasAppeared)
                return;
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // A page that pops itself and returns false: as on the phone, this pop queues behind the page's own one.
            var depth = Stack.Count;
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed())
                return true;
            if (depth > 1)
            {
                PopAsync();
                return true;
            }
            return false;
        }

        internal override void LayoutChildren(Rectangle bounds)
        {
            var p = CurrentPage;
            if (p != null)
            {
                var bar = GetHasNavigationBar(p) ? FormsPlatform.NavigationBarHeight : 0;
                p.Layout(new Rectangle(0, bar, bounds.Width, Math.Max(0, bounds.Height - bar)));
            }
        }
    }

    public class Application : Element
    {
        static Application _current;
        Page _mainPage;
        ResourceDictionary _resources;
        internal bool Started;

        public Application()
        {
            Current = this;
        }

        public static Application Current
        {
            get => _current;
            set => _current = value;
        }

        /// <summary>
        /// Properties lives only in memory in this stub, so nothing stored there outlasts the
        /// process. Xamarin.Forms saves it and loads it again at the next start.
        /// </summary>
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                if (_mainPage == value)
                    return;
                var old = _mainPage;
                _mainPage = value;
                Adopt(old, value);
                if (Started)
                {
                    old?.SendDisappearing();
                    value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

        public override IEnumerable<Element> LogicalChildren
        {
            get
            {
                if (_mainPage != null)
                    yield return _mainPage;
            }
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void SendStart()
        {
            Started = true;
            OnStart();
            MainPage?.SendAppearing();
        }

        public void SendSleep() => OnSleep();

        public void SendResume() => OnResume();
    }

    public abstract class BaseShellItem : Element
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.P<BaseShellItem, string>("Title");
        public static readonly BindableProperty IconProperty = BindableProperty.P<BaseShellItem, ImageSource>("Icon");
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource Icon { get => (ImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    }

    [ContentProperty("Items")]
    public abstract class ShellItemsOf<T> : BaseShellItem where T : Element
    {
        protected ShellItemsOf() { Items = new ElementCollection<T>(this); }
        public IList<T> Items { get; }
        public override IEnumerable<Element> LogicalChildren => Items;
    }

    public class ShellItem : ShellItemsOf<ShellSection>
    {
    }

    public class TabBar : ShellItem
    {
    }

    public class ShellSection : ShellItemsOf<ShellContent>
    {
    }

    public class Tab : ShellSection
    {
    }

    [ContentProperty("Content")]
    public class ShellContent : BaseShellItem
    {
        object _content;

        public object Content
        {
            get => _content;
            set
            {
                Adopt(_content, value);
                _content = value;
            }
        }

        public Page Page => _content as Page;

        public override IEnumerable<Element> LogicalChildren => _content is Element e ? new[] { e } : Enumerable.Empty<Element>();
    }

    [ContentProperty("Items")]
    public class Shell : Page
    {
        public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.CreateAttached("NavBarIsVisible", typeof(bool), typeof(Shell), true);

        public Shell() { Items = new ElementCollection<ShellItem>(this); }

        public static Shell Current => Application.Current?.MainPage as Shell;
        public IList<ShellItem> Items { get; }
        public ShellItem CurrentItem { get; set; }
        /// <summary>
        /// This is always the first content of the first section, so neither the selected tab nor
        /// pages pushed inside the Shell are followed. In Xamarin.Forms, Shell.CurrentPage is the
        /// page actually on screen.
        /// </summary>
        public Page CurrentPage => (CurrentItem ?? Items.FirstOrDefault())?.Items.FirstOrDefault()?.Items.FirstOrDefault()?.Page;

        public static bool GetNavBarIsVisible(BindableObject obj) => (bool)obj.GetValue(NavBarIsVisibleProperty);
        public static void SetNavBarIsVisible(BindableObject obj, bool value) => obj.SetValue(NavBarIsVisibleProperty, value);

        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Items);

        public override void SendAppearing()
        {
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }

        protected override bool OnBackButtonPressed() => CurrentPage?.SendBackButtonPressed() ?? false;

        internal override void LayoutChildren(Rectangle bounds) => CurrentPage?.Layout(bounds);
    }
}

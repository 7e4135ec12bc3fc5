// Stands in for Rg.Plugins.Popup 2.x: PopupPage and a real popup stack over the current page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : Xamarin.Forms.ContentPage
    {
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        // Phone side: raised when a popup shows, so the phone can report one that closes by itself before it prints.
        public static event Action<PopupPage> PhonePushed;

        class PopupNavigationImpl : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            // The Xamarin.Forms stand-in's platform shows the top popup over the page and gives it the back button.
            public PopupNavigationImpl()
            {
                Xamarin.Forms.FormsPlatform.PopupStack = () => PopupStack;
                Xamarin.Forms.FormsPlatform.PopPopup = page => Remove((PopupPage)page);
            }

            public IReadOnlyList<PopupPage> PopupStack
            {
                get
                {
                    lock (stack)
                        return stack.ToArray();
                }
            }

            // Returns once the popup shows; it stays until popped.
            public Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (stack)
                {
                    if (stack.Contains(page))
                        throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                    stack.Add(page);
                }
                page.SendAppearing();
                PhonePushed?.Invoke(page);
                return Task.CompletedTask;
            }

            // Pops the top popup; an empty stack is left as it is.
            public Task PopAsync(bool animate = true)
            {
                PopupPage top;
                lock (stack)
                    top = stack.LastOrDefault();
                return Remove(top);
            }

            Task Remove(PopupPage page)
            {
                lock (stack)
                    if (page == null || !stack.Remove(page))
                        return Task.CompletedTask;
                page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
    }
}

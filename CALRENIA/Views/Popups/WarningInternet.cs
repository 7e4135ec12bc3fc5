/*
 * A popup telling the user there is no internet, with an OK button that closes the top popup; both
 * texts come from the Resources of a LoginViewModel created just for them.
 */
using CALRENIA.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CALRENIA.Views.Popups
{
    public class WarningInternet : PopupPage
    {
        public WarningInternet()
        {
            var loginVM = new LoginViewModel();
            var btnOk = new Button { Text = loginVM.Resources["OK"] };
            btnOk.Clicked += async (s, e) => await PopupNavigation.Instance.PopAsync();
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { new Label { Text = loginVM.Resources["NoInternet"] }, btnOk }
            };
        }
    }
}

/*
 * Yes/No popup backed by its own ConfirmPopupViewModel, which supplies the bound title and
 * message. Each button publishes true or false on "IsConfirm" with ConfirmPopup as sender, then
 * closes the page. Because MessagingCenter matches on sender type as well as name, subscribers
 * must register for ConfirmPopup specifically.
 */
namespace CALRENIA.Views.Popups
{
    using CALRENIA.ViewModels;
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPopup : PopupPage
    {
        ConfirmPopupViewModel confirmPopupVM;
        public ConfirmPopup(string DialogTitle, string ConfirmMessage, string DialogType)
        {
            InitializeComponent();
            confirmPopupVM = new ConfirmPopupViewModel();
            confirmPopupVM.DialogTitle = DialogTitle;
            confirmPopupVM.ConfirmMessage = ConfirmMessage;            

            BindingContext = confirmPopupVM;
        }

        void btnConfirmNo_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "IsConfirm", false);
            PopupNavigation.Instance.PopAsync();
        }

        void btnConfirmYes_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "IsConfirm", true);
            PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, whatever base returned. The
        /// back button therefore does not close the popup; a button press is what publishes the
        /// answer.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return true;
        }
    }
}

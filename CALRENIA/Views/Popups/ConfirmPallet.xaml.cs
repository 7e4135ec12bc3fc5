/*
 * Pallet confirmation popup that binds title and message through a ConfirmDialogViewModel. It
 * publishes the choice as a bool on "IsConfirm", true for Yes and false for No, with ConfirmPallet
 * as sender, so subscribers can tell it apart from other popups that use the same message name.
 * Each button closes the popup after sending.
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
    public partial class ConfirmPallet : PopupPage
    {
        ConfirmDialogViewModel confirmdialogVM;
        public ConfirmPallet(string DialogTitle, string ConfirmMessage, string DialogType)
        {
            InitializeComponent();
            confirmdialogVM = new ConfirmDialogViewModel();
            confirmdialogVM.DialogTitle = DialogTitle;
            confirmdialogVM.ConfirmMessage = ConfirmMessage;

            BindingContext = confirmdialogVM;

            // For "ALERT" the No button becomes a single blue OK button, so dismissing still
            // publishes false. Any other type keeps both buttons.
            if (DialogType == "ALERT")
            {
                btnConfirmYes.IsVisible = false;
                btnConfirmNo.BackgroundColor = Color.FromHex("0084c9");
                btnConfirmNo.Text = "OK";
            }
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
    }
}

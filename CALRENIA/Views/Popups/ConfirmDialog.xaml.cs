/*
 * Shows a title and message in a popup, bound through a ConfirmDialogViewModel, and reports a No
 * press by publishing false on "IsConfirm" with ConfirmDialog as sender before closing itself. The
 * DialogType string only decides which buttons show.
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
    public partial class ConfirmDialog : PopupPage
    {
        ConfirmDialogViewModel confirmdialogVM;
        public ConfirmDialog(string DialogTitle, string ConfirmMessage, string DialogType)
        {
            InitializeComponent();
            confirmdialogVM = new ConfirmDialogViewModel();
            confirmdialogVM.DialogTitle = DialogTitle;
            confirmdialogVM.ConfirmMessage = ConfirmMessage;

            BindingContext = confirmdialogVM;

            // Only "ALERTVERSION" reveals btnConfirmYes. "ALERT" and any other value, null
            // included, leave the buttons as the XAML declares them.
            switch (DialogType)
            {
                case "ALERT":
                    break;
                case "ALERTVERSION":
                    btnConfirmYes.IsVisible = true;
                    break;
            }
        }

        void btnConfirmNo_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "IsConfirm", false);
            PopupNavigation.Instance.PopAsync();
        }
    }
}

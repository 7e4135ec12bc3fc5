/*
 * A popup page that shows a message and an image through a view model, and changes its layout and
 * buttons according to a dialog-type string. The constructor fills the view model and sets it as
 * the binding context. It then switches frames, button visibility and colors for "ALERT",
 * "DELETE", "SAFETY" or "CONFIRM". Both buttons send a bool under "IsConfirm" through
 * MessagingCenter and then close the popup, while the close tap only pops it.
 */
using CALRENIA.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertMessage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Serves as the binding context, and its Resources lookup supplies the localized "Ok"
        /// button text.
        /// </summary>
        AlertMessageViewModel alertMessageVM;
        public AlertMessage(string AlertMessage, string AlertImg, string AlertDesc, string DialogType)
        {
            InitializeComponent();
            alertMessageVM = new AlertMessageViewModel();
            alertMessageVM.AlertMessage = AlertMessage;
            alertMessageVM.AlertId = AlertImg;
            alertMessageVM.Description = AlertDesc;
            BindingContext = alertMessageVM;

            // Matching is exact and case-sensitive, and any other value leaves the frames and
            // buttons as the XAML defines them.
            if (DialogType == "ALERT")
            {
                frameAlertMsg.IsVisible = false;
                frameConfrimDialog.IsVisible = true;
                imageWarning.Source = "AlertWarning";
                // Only the No button stays visible, restyled as a blue Ok, so acknowledging the
                // alert sends false.
                btnConfirmYes.IsVisible = false;
                btnConfirmNo.IsVisible = true;
                btnConfirmNo.Text = alertMessageVM.Resources["Ok"];
                btnConfirmNo.TextColor = Color.FromHex("#ffffff");
                btnConfirmNo.BackgroundColor = Color.FromHex("#249CE3");
                btnConfirmNo.BorderColor = Color.FromHex("#249CE3");
            }
            else if (DialogType == "DELETE")
            {
                frameAlertMsg.IsVisible = false;
                frameConfrimDialog.IsVisible = true;
                btnConfirmYes.BackgroundColor = Color.FromHex("#F53649");
                btnConfirmYes.TextColor = Color.White;
                imageWarning.Source = "AlertWarning";
            }
            else if (DialogType == "SAFETY")
            {
                frameAlertMsg.IsVisible = false;
                frameConfrimDialog.IsVisible = true;
                lblAlertDescription.IsVisible = true;
                lblAlertDescription.TextColor = Color.FromHex("#ff172e");
                // The description is wrapped in literal double quotes, so Stop is shown as "Stop".
                lblAlertDescription.Text = "\"" + AlertDesc + "\"";
                imageWarning.Source = AlertImg;
                btnConfirmYes.IsVisible = false;
                btnConfirmNo.Text = alertMessageVM.Resources["Ok"];
                btnConfirmNo.TextColor = Color.FromHex("#ffffff");
                btnConfirmNo.BackgroundColor = Color.FromHex("#249CE3");
                btnConfirmNo.BorderColor = Color.FromHex("#249CE3");
            }
            else if (DialogType == "CONFIRM")
            {
                frameAlertMsg.IsVisible = false;
                frameConfrimDialog.IsVisible = true;
                imageWarning.Source = AlertImg;
            }
        }

        private void TapClose_Tapped(object sender, EventArgs e)
        {
            // Nothing is sent on "IsConfirm" here, so subscribers get no answer when the popup is
            // closed this way.
            PopupNavigation.Instance.PopAsync();
        }

        private void btnConfirmNo_Clicked(object sender, EventArgs e)
        {
            // Sent before popping, so a subscriber receives the choice while this page is still
            // the sender.
            MessagingCenter.Send<AlertMessage, bool>(this, "IsConfirm", false);
            PopupNavigation.Instance.PopAsync();
        }

        private void btnConfirmYes_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<AlertMessage, bool>(this, "IsConfirm", true);
            PopupNavigation.Instance.PopAsync();
        }
    }
}

/*
 * Yes/No question popup whose title and message bind through a QuestionPopupViewModel and whose
 * icon is set directly from the PopupImage string. Each button publishes its answer as a bool on
 * "IsConfirm" with QuestionPopup as sender, then closes the page.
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
    public partial class QuestionPopup : PopupPage
    {
        QuestionPopupViewModel questionPopupVM;
        public QuestionPopup(string PopupTitle, string ConfirmMessage, string PopupImage)
        {
            InitializeComponent();
            questionPopupVM = new QuestionPopupViewModel();
            questionPopupVM.DialogTitle = PopupTitle;
            questionPopupVM.ConfirmMessage = ConfirmMessage;
            // The string is implicitly converted to an ImageSource: an absolute URI is loaded from
            // that address, and anything else is treated as a file name.
            popupIcon.Source = PopupImage;
            BindingContext = questionPopupVM;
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

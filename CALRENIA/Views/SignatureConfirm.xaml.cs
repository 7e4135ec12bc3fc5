/*
 * Binds a new SignatureConfirmViewModel as the page's context. On save, it shows a confirmation
 * alert and makes DriverHome the new root page.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureConfirm : ContentPage
    {
        private SignatureConfirmViewModel signatureConfirmVM;

        public SignatureConfirm()
        {
            InitializeComponent();
            signatureConfirmVM = new SignatureConfirmViewModel();
            BindingContext = signatureConfirmVM;
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            // The alert is not awaited, so the root page is replaced right after the alert is
            // requested.
            DisplayAlert(" ", "บันทึกข้อมูลเรียบร้อยแล้ว", "ตกลง");
            Application.Current.MainPage = new NavigationPage(new DriverHome());
        }
    }
}

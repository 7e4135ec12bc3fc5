/*
 * Shows a web view opened at the QA board page of the web address from Settings, passing the
 * driver license and password, joined by '|', in encoded form as the id query value.
 */
using CALRENIA.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatBot : ContentPage
    {
        ChatbotViewModel chatbotVM;

        public ChatBot()
        {

            InitializeComponent();
            var encodedText = encodeUri(Settings.DriverLicense + "|" + Settings.Password);
            var url = Settings.BaseWebEPOD + "QABoard/Index?id=" + encodedText;
            webView.Source = url;
            chatbotVM = new ChatbotViewModel();
            this.BindingContext = chatbotVM;

        }

        /// <summary>
        /// The text is turned into ISO-8859-1 bytes, Base64-encoded, then percent-escaped, since
        /// Base64 can hold '+', '/' and '='. For example, "ab" becomes "YWI=", then "YWI%3D".
        /// </summary>
        public static string encodeUri(string plainText)
        {
            return Uri.EscapeDataString(Convert.ToBase64String(System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(plainText)));
        }

        private void webView_Navigated(object sender, WebNavigatedEventArgs e)
        {
        }

        private void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}

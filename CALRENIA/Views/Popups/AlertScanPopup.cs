/*
 * A popup built in code that stacks four labels, vertically centred: the title in bold, then the
 * message, the step text and the sample text, each shown as passed in.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace CALRENIA.Views.Popups
{
    public class AlertScanPopup : PopupPage
    {
        public AlertScanPopup(string title, string message, string stepText, string sampleText)
        {
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { new Label { Text = title, FontAttributes = FontAttributes.Bold }, new Label { Text = message }, new Label { Text = stepText }, new Label { Text = sampleText } }
            };
        }
    }
}

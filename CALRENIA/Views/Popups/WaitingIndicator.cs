/*
 * A popup showing only a running white activity indicator, as a busy sign.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace CALRENIA.Views.Popups
{
    public class WaitingIndicator : PopupPage
    {
        public WaitingIndicator()
        {
            Content = new ActivityIndicator { IsRunning = true, Color = Color.White };
        }
    }
}

/*
 * Holds the logged-in user, read once at creation, and a delivery status that notifies the
 * scanning page when it changes.
 */
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class ScanningPageViewModel : BaseViewModel
    {
        string deliveryStatus;
        public UserLoginModel UserInfo { get; } = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
        public string DeliveryStatus
        {
            get { return deliveryStatus; }
            set { SetProperty(ref deliveryStatus, value); }
        }
    }
}

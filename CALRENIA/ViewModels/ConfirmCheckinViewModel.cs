/*
 * Holds the shipping point chosen for check-in, notifying the page when it changes, and the
 * logged-in user read once from App's properties at creation.
 */
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class ConfirmCheckinViewModel : BaseViewModel
    {
        MstShippingPointModel shippingPoint;
        public UserLoginModel UserInfo { get; } = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
        public MstShippingPointModel ShippingPoint
        {
            get { return shippingPoint; }
            set { SetProperty(ref shippingPoint, value); }
        }
    }
}

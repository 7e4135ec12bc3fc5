/*
 * Groups page view models that need only their own texts or carry data handed to them. The empty
 * classes add nothing beyond the texts BaseViewModel loads under their page name. The others
 * capture once, at construction, the logged-in user from App's properties, the truck license from
 * Settings, or the shipment, note, check point, docks or returns the caller passes. None of these
 * properties notify on change.
 */
using System.Collections.Generic;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class LoginViewModel : BaseViewModel { }

    public class PalletProductViewModel : BaseViewModel { }

    public class SignatureConfirmViewModel : BaseViewModel { }

    public class DriverSignatureViewModel : BaseViewModel { }

    public class SafetyDrivingViewModel : BaseViewModel { }

    public class ShipToViewModel : BaseViewModel { }

    public class ShellTabBarViewModel : BaseViewModel { }

    public class PictureConfirmViewModel : BaseViewModel
    {
        /// <summary>
        /// Read when the view model is created; a user stored later in App's properties does not
        /// reach this instance.
        /// </summary>
        public UserLoginModel UserInfo { get; } = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
    }

    public class ShippingPointViewModel : BaseViewModel
    {
        public UserLoginModel UserInfo { get; } = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
    }

    public class TakePicturesViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from Settings at creation, so a later change of truck license is not seen here.
        /// </summary>
        public string VehRegNo { get; } = Settings.TruckLicense;
    }

    public class DamageDeliveryConfirmViewModel : BaseViewModel
    {
        public DeliveryNoteModel DeliveryNote { get; }
        public DamageDeliveryConfirmViewModel(DeliveryNoteModel deliveryNote)
        {
            DeliveryNote = deliveryNote;
        }
    }

    public class PopupDetailViewModel : BaseViewModel
    {
        public ShipmentModel Shipment { get; }
        public PopupDetailViewModel(ShipmentModel shipment)
        {
            Shipment = shipment;
        }
    }

    public class DeliveryConfirmGTViewModel : BaseViewModel
    {
        public ShipmentModel Shipment { get; }
        public string OrderType { get; }
        public DeliveryConfirmGTViewModel(ShipmentModel shipment, string orderType)
        {
            Shipment = shipment;
            OrderType = orderType;
        }
    }

    public class DeliveryNavigationViewModel : BaseViewModel
    {
        public CheckedPointModel CheckPoint { get; }
        public DeliveryNavigationViewModel(CheckedPointModel checkPoint)
        {
            CheckPoint = checkPoint;
        }
    }

    public class LoadingPageViewModel : BaseViewModel
    {
        public List<MstDockingModel> alldocking { get; }
        public LoadingPageViewModel(List<MstDockingModel> docking)
        {
            alldocking = docking;
        }
    }

    public class ReturnProductViewModel : BaseViewModel
    {
        public List<ReturnItemModel> Returns { get; }
        public ReturnProductViewModel(List<ReturnItemModel> returns)
        {
            Returns = returns;
        }
    }
}

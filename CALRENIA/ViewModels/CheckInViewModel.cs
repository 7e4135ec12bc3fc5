/*
 * Loads, once in the constructor, the shipments on hand for the licence stored in Settings and the
 * logged-in user from the application properties, and exposes them as bindable properties.
 */
using System;
using CALRENIA.Models;
using CALRENIA.Services;
using TMS.Dto;
using System.Collections.Generic;
using System.Linq;

namespace CALRENIA.ViewModels
{
    public class CheckInViewModel : BaseViewModel
    {
        IShipmentService shipmentSvc;
        private UserLoginModel _userInfo;
        private MstShippingPointModel _shippingPoing;
        private IEnumerable<ShipmentModel> _shipments;
        public UserLoginModel UserInfo { get { return _userInfo; }
            set
            {
                SetProperty(ref _userInfo, value);
                OnPropertyChanged("UserInfo");
            }
        }
        public MstShippingPointModel ShippingPoint {
            get { return _shippingPoing; }
            set
            {
                SetProperty(ref _shippingPoing, value);
                OnPropertyChanged("ShippingPoint");
            } }
        public IEnumerable<ShipmentModel> Shipments {
            get { return _shipments; }
            set
            {
                SetProperty(ref _shipments, value);
                OnPropertyChanged("Shipments");
            }
        }
        public CheckInViewModel() : base()
        {
            shipmentSvc = new ShipmentService();
            try
            {
                // Copying into a List materialises the service result; if GetOnHand throws,
                // Shipments stays null.
                Shipments = new List<ShipmentModel>(shipmentSvc.GetOnHand(Settings.DriverLicense));
                // The earliest-accepted shipment whose status is outside App.EXCEPT_STATUS, or
                // null when none qualify.
                var item = Shipments.Where(s => !App.EXCEPT_STATUS.Contains(s.ShipmentStatus)).OrderBy(o => o.AcceptedDate).FirstOrDefault();

                // Set through the field, so no UserInfo change notification is raised.
                _userInfo = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
            }catch(Exception ex)
            {
                // Errors are only printed, and anything assigned before the failure is kept.
                Console.WriteLine(ex.Message);
            }
        }
    }
}

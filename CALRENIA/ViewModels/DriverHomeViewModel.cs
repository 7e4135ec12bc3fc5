/*
 * Refreshes the logged-in user from the stored user name, password and device id when the home
 * page is built. It then exposes that user's job status, shipment number and truck license.
 */
using System;
using CALRENIA.Services;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class DriverHomeViewModel : BaseViewModel
    {
        string deliveryStatus;
        public UserLoginModel UserInfo { get; private set; }
        public string DeliveryStatus
        {
            get { return deliveryStatus; }
            // JobStatus is derived from DeliveryStatus, so its change is raised here as well, even
            // when the value was unchanged.
            set { SetProperty(ref deliveryStatus, value); OnPropertyChanged(nameof(JobStatus)); }
        }
        /// <summary>
        /// Translates the status code through the page's texts; a null status looks up the empty
        /// key.
        /// </summary>
        public string JobStatus { get { return Resources[DeliveryStatus ?? ""]; } }
        public string JobNumber { get { return UserInfo.CheckShipmentStatus?.ShipmentNo; } }
        public string TruckLicense { get { return UserInfo.DriverInfo.TruckLicense; } }

        public DriverHomeViewModel()
        {
            try
            {
                IAuthorizService authorizSvc = new AuthorizService();
                // Only an authorized result replaces the stored user. A refused login or an
                // exception keeps the user already in App's properties, which must exist or the
                // lines below throw.
                var user = authorizSvc.GetUserInfo(Settings.UserName, Settings.Password, Settings.DeviceID);
                if (user.IsAuthorize)
                {
                    App.SetApplicationProperty(App.UserInfo, user);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            UserInfo = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
            deliveryStatus = UserInfo.DriverInfo.DeliveryStatus;
        }
    }
}

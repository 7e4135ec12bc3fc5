/*
 * Lets a driver check in at a shipping point. The constructor keeps the driver and puts the
 * shipping point on the view model. btnConfirm_Clicked ensures location permission, then needs a
 * last known location before it calls MobileCheckIn with the citizen id, shipping code,
 * "REGISTER", an empty scale number and zero weight. Success replaces the app root with DriverHome
 * and failure shows a warning popup. With no known location, the user is offered the device
 * location settings. GetDistanceInKM gives the great-circle distance between two coordinates.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    /// <summary>
    /// หน้าจอเช็คอิน
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckIn : ContentPage
    {
        CheckInViewModel checkInVM;
        MstDriverModel DriverCheckIn;
        Button btnDelete;
        RegisterModel truckRegister;
        RegisterModel truckRegisterPicL;
        RegisterModel truckRegisterPicF;
        IImageStoreService imgStoreSvc;
        Image image;

        /// <summary>
        /// A copy of the shipping point's code, taken when the page is built.
        /// </summary>
        string ShippingCode;

        /// <summary>
        /// เช็คอินของ หน้าจอ CheckIn
        /// </summary>
        public CheckIn(MstShippingPointModel ShippingPoint, MstDriverModel DriverCheckin)
        {
            InitializeComponent();

            truckRegister = new RegisterModel();
            truckRegisterPicL = new RegisterModel();
            truckRegisterPicF = new RegisterModel();
            imgStoreSvc = new ImageStoreService();

            checkInVM = new CheckInViewModel();
            DriverCheckIn = DriverCheckin;
            checkInVM.ShippingPoint = ShippingPoint;
            ShippingCode = checkInVM.ShippingPoint.ShippingCode;
            this.BindingContext = checkInVM;

        }

        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {

            this.btnConfirm.IsEnabled = false;

            string scaleNo = string.Empty;
            double weight = 0;
            RegisterViewModel register = new RegisterViewModel();
            ICheckInService checkInSvc = new CheckInService();

            // Permission is requested only when not already granted; a refusal shows a two-second
            // warning, turns the button back on and ends the handler.
            var checkStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (checkStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                if (results[Permission.Location] != PermissionStatus.Granted)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopup(checkInVM.Resources["Warning"], checkInVM.Resources["LocationService"], "ALERT"), true);
                    await System.Threading.Tasks.Task.Delay(2000);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    this.btnConfirm.IsEnabled = true;
                    return;
                }
            }

            // Only whether a cached location exists is checked; its coordinates are not sent with
            // the check-in.
            if (await Geolocation.GetLastKnownLocationAsync() != null)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);

                // The call is not awaited; its result is read directly while the waiting indicator
                // is shown.
                register = checkInSvc.MobileCheckIn(checkInVM.UserInfo.DriverInfo.CitizenId, checkInVM.ShippingPoint.ShippingCode, "REGISTER", scaleNo, weight);

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

                // isRegistered alone decides between the success and failure popups.
                if (register.isRegistered)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopup(checkInVM.Resources["Complete"], checkInVM.Resources["RegisterComplete"], "ALERT"), true);
                    await System.Threading.Tasks.Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                }

                else
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopup(checkInVM.Resources["Warning"], checkInVM.Resources["RegisterFailed"], "ALERT"), true);
                    await System.Threading.Tasks.Task.Delay(2000);

                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {

                try
                {
                    // DisplayAlert returns true for the Ok choice, which opens the platform's
                    // location settings through the ILocSettings service.
                    if (await DisplayAlert(checkInVM.Resources["NotLocation"], checkInVM.Resources["LocationService"], checkInVM.Resources["Ok"], checkInVM.Resources["Cancel"]))
                    {
                        DependencyService.Get<ILocSettings>().OpenSettings();

                        this.btnConfirm.IsEnabled = true;
                    }
                    else
                    {
                        this.btnConfirm.IsEnabled = true;
                    }
                }

                catch (Exception)
                {

                }
            }
            this.btnConfirm.IsEnabled = true;

        }


        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }

        /// <summary>
        /// คำนวนหาระยะทางระหว่างสองพิกัด หน่วยกิโลเมตร
        /// </summary>
        public double GetDistanceInKM(double lat1, double lon1, double lat2, double lon2)
        {
            // Haversine formula with 6371 km as the Earth's mean radius. From (0,0) to (0,1):
            // lonDistance is 0.017453 rad, a is about 7.615e-5, c is about 0.017453, so the result
            // is about 111.19 km.
            int R = 6371; //Radius of the earth
            double latDistance = DegreeToRadian(lat2 - lat1);
            double lonDistance = DegreeToRadian(lon2 - lon1);
            lat1 = DegreeToRadian(lat1);
            lat2 = DegreeToRadian(lat2);

            // a is the square of half the chord length between the points on a unit sphere, from 0
            // (same point) to 1 (opposite points).
            double a = Math.Sin(latDistance / 2) * Math.Sin(latDistance / 2) +
                Math.Sin(lonDistance / 2) * Math.Sin(lonDistance / 2) * Math.Cos(lat1) * Math.Cos(lat2);
            // c is the central angle in radians; Atan2 keeps it correct for points that are almost
            // opposite.
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return R * c; //KM

        }

        private double DegreeToRadian(double angle)
        {
            // For example, 180 degrees gives π and 90 degrees gives π/2.
            return angle * Math.PI / 180.0;
        }

    }
}

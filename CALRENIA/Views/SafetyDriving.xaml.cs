/*
 * Registers a driver's check-in once an external safety checklist reports success. The constructor
 * stores the shipping code, the driver and truck details and two register records, then opens the
 * checklist link outside the app. When the web view navigates to a URL containing "success", the
 * page calls the check-in service and copies the returned register Id onto both records. It then
 * uploads both images and shows a completion or failure popup. On completion it replaces the app's
 * root page with the driver home.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using TMS.Dto;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyDriving : ContentPage
    {
        /// <summary>
        /// Serves as the binding context and supplies the localized popup titles and messages
        /// through Resources.
        /// </summary>
        SafetyDrivingViewModel safetyDrivingVM;
        /// <summary>
        /// Both records get their Id overwritten after a successful registration, before their
        /// images are uploaded.
        /// </summary>
        RegisterModel truckRegisterPic, truckRegisterPicL;
        /// <summary>
        /// As shown, scaleNo stays empty and weight stays 0 when they are passed to MobileCheckIn.
        /// </summary>
        string scaleNo = string.Empty;
        public string eShipmentLink;
        private string shippingCode;
        private string driverLicense;
        private string truckLicense;
        private string truckType;
        private string uriParam;
        double weight;

        /// <summary>
        /// DriverCheckin must be non-null, because its CitizenId, TruckLicense and TruckTypeCode
        /// are read here.
        /// </summary>
        public SafetyDriving(string ShippingCode, MstDriverModel DriverCheckin, RegisterModel TruckRegister, RegisterModel TruckRegisterPicL)
        {
            InitializeComponent();

            safetyDrivingVM = new SafetyDrivingViewModel();
            safetyDrivingVM = new SafetyDrivingViewModel();

            truckRegisterPic = TruckRegister;
            truckRegisterPicL = TruckRegisterPicL;
            shippingCode = ShippingCode;
            driverLicense = DriverCheckin.CitizenId;
            truckLicense = DriverCheckin.TruckLicense;
            truckType = DriverCheckin.TruckTypeCode;
            uriParam = "RFJJVkVMfFNQLTEzMDN8MTE5OTgwMDAwMjU3N3w3NC0wMzM3fDIyQ1M=";
            eShipmentLink = Settings.SafetyURL + "Safety/CheckList?safetyId=" + uriParam;
            // Device.OpenUri hands the link to the device's URI handler.
            Device.OpenUri(new Uri(eShipmentLink));

            BindingContext = safetyDrivingVM;

        }

        /// <summary>
        /// Converts the text to ISO-8859-1 bytes and Base64-encodes them. For example, "AB" gives
        /// bytes 0x41 0x42, which becomes "QUI=".
        /// </summary>
        public static string encodeUri(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Runs on every navigation, but only a URL containing "success" anywhere in it starts
        /// registration.
        /// </summary>
        async void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            var RegisterResponse = new RegisterViewModel();
            ICheckInService svc = new CheckInService();
            ImageStoreService imgStoreSvc = new ImageStoreService();
            labelLoading.IsVisible = true;
            labelLoading.IsVisible = false;
            if (e.Url.Contains("success"))
            {
                RegisterResponse = svc.MobileCheckIn(driverLicense, shippingCode, "REGISTER", scaleNo, weight);
                if (RegisterResponse.isRegistered)
                {
                    // If several entries match the citizen id, the last one's Id wins; if none
                    // match, the records keep their earlier Ids.
                    foreach (RegisterModel item in RegisterResponse.Registers)
                    {
                        if (item.CitizenId == driverLicense)
                        {
                            truckRegisterPic.Id = item.Id;
                            truckRegisterPicL.Id = item.Id;
                        }
                    }
                    // The uploads run one after the other, and both must succeed for the
                    // completion path.
                    var registerTruckImage = await imgStoreSvc.CheckIn(truckRegisterPic);
                    var registerLicenceImage = await imgStoreSvc.CheckIn(truckRegisterPicL);
                    if (registerTruckImage && registerLicenceImage)
                    {
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(safetyDrivingVM.Resources["Complete"], safetyDrivingVM.Resources["RegisterComplete"], "ALERT"));
                        // The popup stays up for two seconds, then the root page is replaced and
                        // the popup is dismissed.
                        await System.Threading.Tasks.Task.Delay(2000);
                        Application.Current.MainPage = new NavigationPage(new DriverHome());
                        await PopupNavigation.Instance.PopAsync();
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(safetyDrivingVM.Resources["Warning"], safetyDrivingVM.Resources["RegisterFailed"], "ALERT"));
                        // The failure popup closes after three seconds, and the page stays open,
                        // so a later "success" navigation runs registration again.
                        await System.Threading.Tasks.Task.Delay(3000);
                        await PopupNavigation.Instance.PopAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the loading label once any navigation finishes.
        /// </summary>
        private void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            labelLoading.IsVisible = false;
        }
    }
}

/*
 * Handles taps on the driver home page's menu tiles. Each handler opens another page, a popup or
 * the browser using data from driverHomeVM and Settings. Several handlers disable their tile
 * before an awaited step and re-enable it afterwards, so a second tap during the await is ignored.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CALRENIA.Views
{
    public partial class DriverHome : ContentPage
    {
        private async void imgTicket_Tapped(object sender, EventArgs e)
        {
            imgMobileTicket.IsEnabled = false;
            var checkInService = new CheckInService();
            string deliveryStatus = driverHomeVM.DeliveryStatus;
            string truckLicensePlate = driverHomeVM.UserInfo.DriverInfo.TruckLicense;
            string registerNo = "";

            // Each status listed below gets a warning popup that stays open for two seconds and
            // then closes, and the driver stays on this page; any other status, including
            // REGISTERED, opens the ticket.
            switch (deliveryStatus)
            {
                case "AVAILABLE":
                case "LOADED":
                case "INTRANSIT":
                case "CHECKIN":
                case "UNLOADING":
                case "UNLOADINGPALLET":
                case "UNLOADINGRETURN":
                case "INVOICE":
                    await PopupNavigation.Instance.PushAsync(new Popups.ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["NotRegister"], "ALERT"), true);
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync();
                    break;
                default:
                    // A REGISTERED driver's shipping code is read from RegisterInfo, while every
                    // other unlisted status reads it from CheckShipmentStatus.
                    if (deliveryStatus == "REGISTERED")
                        registerNo = driverHomeVM.UserInfo.RegisterInfo.ShippingCode;
                    else
                        registerNo = driverHomeVM.UserInfo.CheckShipmentStatus.ShippingCode;
                    // Replaces the whole main page instead of pushing, so the home page is not
                    // left on a back stack beneath the ticket.
                    Application.Current.MainPage = new NavigationPage(new Views.Ticket(deliveryStatus, truckLicensePlate, registerNo));
                    break;
            }
            
            imgMobileTicket.IsEnabled = true;
        }

        private async void DriverDayOff_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DriverDayOff(driverHomeVM.UserInfo.DriverInfo.CitizenId));
        }

        /// <summary>
        /// Turns the text into ISO-8859-1 bytes, Base64-encodes them and percent-escapes the result
        /// for a query string; for example "A" becomes byte 0x41, then "QQ==", then "QQ%3D%3D".
        /// </summary>
        public static string encodeUri(string plainText)
        {
            var plainTextBytes = Encoding.GetEncoding("iso-8859-1").GetBytes(plainText);
            return Uri.EscapeDataString(Convert.ToBase64String(plainTextBytes));
        }

        private async void SDCR_Tapped(object sender, EventArgs e)
        {
            OncilckSDCR.IsEnabled = false;
            // The two Settings values are joined with a pipe before encoding, and the encoded
            // string becomes the id query parameter of the SDCR page address.
            var myText = encodeUri(Settings.DriverLicense + "|" + Settings.Password);
            await Browser.OpenAsync(Settings.BaseWebEPOD + "SDCR/Index?id=" + myText, BrowserLaunchMode.SystemPreferred);
            OncilckSDCR.IsEnabled = true;
        }

        private void barChatBot_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChatBot());
        }

        private async void ReturnPalletProduct_Tapped(object sender, EventArgs e)
        {
            OncilckReturn.IsEnabled = false;
            var driver = driverHomeVM.UserInfo.DriverInfo;
            await Navigation.PushAsync(new PalletProduct(driverHomeVM.DeliveryStatus, driver.DriverName, driver.CitizenId, driverHomeVM.UserInfo.CheckShipmentStatus.ShippingCode, driver.TruckLicense));
            OncilckReturn.IsEnabled = true;
        }

        private async void LoadCheck_Tapped(object sender, EventArgs e)
        {
            OncilckLoadCheck.IsEnabled = false;
            await Navigation.PushAsync(new LoadCheck(driverHomeVM.UserInfo.ShipmentData));
            OncilckLoadCheck.IsEnabled = true;
        }

        private async void JobStatus_Tapped(object sender, EventArgs e)
        {
            // The on-hand shipments are fetched before the page is pushed; the second argument is
            // "ACCEPT" only while the status is ASSIGNED, otherwise empty.
            await Navigation.PushAsync(new Shipment(new ShipmentService().GetOnHand(Settings.DriverLicense), driverHomeVM.DeliveryStatus == "ASSIGNED" ? "ACCEPT" : ""));
        }
    }
}

/*
 * Holds one delivery's details and opens a ReturnPalletProduct page in either "RETURN" or "PALLET"
 * mode, passing those details with a zero product count and an empty pallet number. The page binds
 * to a new PalletProductViewModel.
 */
using CALRENIA.ViewModels;
using System;
using CALRENIA.Helpers;
using CALRENIA.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PalletProduct : ContentPage
    {

        private ViewModels.PalletProductViewModel PalletProductVM;
        string CitizenId;
        string ShippingCode;
        string DeliveryStatus;
        string DriverName;
        string truckLicencsc;

        /// <summary>
        /// The constructor takes citizenId before shippingCode, but both tap handlers pass
        /// ShippingCode before CitizenId to ReturnPalletProduct.
        /// </summary>
        public PalletProduct(string deliveryStatus, string driverName, string citizenId, string shippingCode, string TruckLicencsc)
        {
            InitializeComponent();
            CitizenId = citizenId;
            ShippingCode = shippingCode; 
            DeliveryStatus = deliveryStatus;
            DriverName = driverName;
            truckLicencsc = TruckLicencsc;
            PalletProductVM = new PalletProductViewModel();
            this.BindingContext = PalletProductVM;
        }

        private async void Return_Tapped(object sender, EventArgs e)
        {
            // Disabling the control until the push finishes stops a repeated tap from stacking a
            // second page.
            OncilckProduct.IsEnabled = false;
            string type = "RETURN";
            int TotalProduct = 0;
            string PalletNumber = "";
            string TruckLicense = truckLicencsc;
            await Navigation.PushAsync(new ReturnPalletProduct (DeliveryStatus, DriverName, ShippingCode, CitizenId, TotalProduct, PalletNumber, TruckLicense, type ));
            OncilckProduct.IsEnabled = true;

        }

        private async void Pallet_Tapped(object sender, EventArgs e)
        {
            OncilckPallet.IsEnabled = false;
            string type = "PALLET";
            int TotalProduct = 0;
            string PalletNumber = "";
            string TruckLicense = truckLicencsc;
            // "PALLET" is the only argument that differs from Return_Tapped's call.
            await Navigation.PushAsync(new ReturnPalletProduct (DeliveryStatus, DriverName, ShippingCode, CitizenId, TotalProduct, PalletNumber, TruckLicense, type ));
            OncilckPallet.IsEnabled = true;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true suppresses the default back handling, so this unawaited animated pop
            // is the only navigation.
            Navigation.PopAsync(true);
            return true;
        }

    }
}

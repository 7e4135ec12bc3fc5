/*
 * Runs one truck through weigh-out, pallet or product return entry, and weigh-in for a shipping
 * code, offering one step at a time. The constructor stores the driver, truck and register details
 * in fields for the page's lifetime. OnAppearing maps the current delivery status to the elements
 * shown and the button enabled. The weigh handlers look up a weighing record through
 * ShipmentService, stamp it with register and driver data, and push WeightingProduct. The return
 * handler pushes ReturnPallet or ReturnProduct depending on the register type.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnPalletProduct : ContentPage
    {
        /// <summary>
        /// Binding context of the page, also used as the source of localized popup titles and
        /// messages through its Resources lookup.
        /// </summary>
        ShippingPointViewModel ShippingPointVM;
        List<DeliveryNoteModel> DeliveryNotes = new List<DeliveryNoteModel>();
        string Deliverstatus;
        string DriverName;
        string ShippingCode;
        string CitizenId;
        string truckScaleNo;
        int TruckRegisterId;
        string truckLicense;
        string registerType;
        /// <summary>
        /// The id argument becomes TruckRegisterId, which is copied onto the weigh-in record and
        /// passed to the return pages. RegisterType selects the pallet or return branch in every
        /// handler.
        /// </summary>
        public ReturnPalletProduct(string deliveryStatus,string driverName,string shippingCode,string citizenId, int id, string TruckScaleNo, string TruckLicense,string RegisterType)
        {
            InitializeComponent();
            ShippingPointVM = new ShippingPointViewModel();
            Deliverstatus = deliveryStatus;
            DriverName = driverName;
            ShippingCode = shippingCode;
            CitizenId = citizenId;
            TruckRegisterId = id;
            truckScaleNo = TruckScaleNo;
            truckLicense = TruckLicense;
            registerType = RegisterType;
            BindingContext = ShippingPointVM;
        }
        private async void WeighOut_Tapped(object sender, EventArgs e)
        {
            // The button stays disabled until the lookup and any popup or navigation finish, which
            // keeps repeated taps from starting a second lookup.
            OncilckWeightOut.IsEnabled = false;
            IShipmentService shipmentService = new ShipmentService();
            // The weigh-out lookup is keyed by shipping code and truck license.
            WeightingModel weight = shipmentService.GetWeightingNoReturn(ShippingCode, truckLicense);

            // A missing record or a zero in-weight means there is no weigh-in to pair with. The
            // warning is shown for two seconds and then closed without navigating.
            if (weight == null || weight.IN_Weight == 0)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["NotFoundInfo"], "ALERT"));
                await Task.Delay(2000);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // Any register type other than exactly "PALLET" is stamped as "RETURN" here.
                if (registerType == "PALLET")
                {
                    weight.RegisterStatus = "PALLET";
                    weight.RegisterType = "PALLET";
                }
                else
                {
                    weight.RegisterStatus = "RETURN";
                    weight.RegisterType = "RETURN";
                }
                weight.Driver_Name = DriverName;
                weight.CitizenId = CitizenId;
                weight.ShippingCode = ShippingCode;
                weight.TruckID = truckLicense;
                await Navigation.PushAsync(new WeightingProduct(weight, Deliverstatus, ShippingCode, truckLicense));
            }
            OncilckWeightOut.IsEnabled = true;
        }

        /// <summary>
        /// Handles the weigh-in step, which the code only allows once a weigh-out exists.
        /// </summary>
        private async void WeighIn_Tapped(object sender, EventArgs e)
        {
            OncilckWeightIn.IsEnabled = false;
            IShipmentService shipmentService = new ShipmentService();
            // Unlike weigh-out, this lookup is keyed by the truck scale number rather than the
            // license.
            WeightingModel weight = shipmentService.GetWeightingNoOut(ShippingCode, truckScaleNo);

            // A zero out-weight means the truck has not been weighed out yet, so the NotWeighedOut
            // warning is shown instead.
            if (weight == null || weight.OUT_Weight == 0)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["NotWeighedOut"], "ALERT"));
                await Task.Delay(2000);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // Status is "UNLOADING" for both register types. Only the type distinguishes
                // pallet from return.
                weight.RegisterStatus = "UNLOADING";
                if (registerType == "PALLET") { weight.RegisterType = "PALLET"; }else { weight.RegisterType = "RETURN"; }
                weight.Driver_Name = DriverName;
                weight.CitizenId = CitizenId;
                // The record also carries the register id, and its ShippingCode is left as
                // returned by the lookup.
                weight.Id = TruckRegisterId;
                weight.TruckID = truckLicense;
                await Navigation.PushAsync(new WeightingProduct(weight, Deliverstatus, ShippingCode, truckLicense));
            }
            OncilckWeightIn.IsEnabled = true;
        }

        private async void RetunPalletProduct_Tapped(object sender, EventArgs e)
        {
            OncilckProductPallet.IsEnabled = false;
            // Only exact "PALLET" or "RETURN" values navigate. Any other value just re-enables the
            // button.
            if (registerType == "PALLET")
            {
                await Navigation.PushAsync(new ReturnPallet(Deliverstatus, DriverName, ShippingCode, CitizenId,TruckRegisterId));
            }
            if(registerType == "RETURN")
            {
                await Navigation.PushAsync(new ReturnProduct(Deliverstatus, ShippingCode,TruckRegisterId));
            }
            OncilckProductPallet.IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // INTRANSIT and UNLOADED are treated as AVAILABLE. Because the field itself is
            // overwritten, a page opened with "INTRANSIT" also passes "AVAILABLE" into any
            // WeightingProduct page pushed later.
            if(Deliverstatus == "INTRANSIT" || Deliverstatus == "UNLOADED") { Deliverstatus = "AVAILABLE"; }
            // Each case makes the highlighted element for the current step visible and enables
            // only that step's button. For example, "UNLOADINGPALLET" enables weigh-in and
            // disables weigh-out and pallet entry. A status matching no case leaves all elements
            // as the XAML defines them.
            switch (Deliverstatus)
            {
                case "AVAILABLE":
                    if(registerType == "PALLET")
                    {
                        WeighOutColorPallet.IsVisible = true;
                        OncilckWeightOut.IsEnabled = true;
                        WeighIn.IsVisible = true;
                        OncilckWeightIn.IsEnabled = false;
                        ReturnPallet.IsVisible = true;
                        OncilckProductPallet.IsEnabled = false;
                    }
                    else
                    {
                        WeighOutColor.IsVisible = true;
                        OncilckWeightOut.IsEnabled = true;
                        WeighIn.IsVisible = true;
                        OncilckWeightIn.IsEnabled = false;
                        ReturnProduct.IsVisible = true;
                        OncilckProductPallet.IsEnabled = false;
                    }
                    break;
                case "RETURN":
                    ReturnProductColor.IsVisible = true;
                    OncilckProductPallet.IsEnabled = true;
                    WeighIn.IsVisible = true;
                    OncilckWeightIn.IsEnabled = false;
                    WeighOut.IsVisible = true;
                    OncilckWeightOut.IsEnabled = false;
                    break;
                case "PALLET":
                    ReturnPalletColor.IsVisible = true;
                    OncilckProductPallet.IsEnabled = true;
                    WeighIn.IsVisible = true;
                    OncilckWeightIn.IsEnabled = false;
                    WeighOutPallet.IsVisible = true;
                    OncilckWeightOut.IsEnabled = false;
                    break;
                case "UNLOADINGPALLET":
                    WeighOutPallet.IsVisible = true;
                    OncilckWeightOut.IsEnabled = false;
                    WeighInColor.IsVisible = true;
                    OncilckWeightIn.IsEnabled = true;
                    ReturnPallet.IsVisible = true;
                    OncilckProductPallet.IsEnabled = false;
                    break;
                case "UNLOADINGRETURN":
                    WeighOut.IsVisible = true;
                    OncilckWeightOut.IsEnabled = false;
                    WeighInColor.IsVisible = true;
                    OncilckWeightIn.IsEnabled = true;
                    ReturnProduct.IsVisible = true;
                    OncilckProductPallet.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Returning true marks the back press as handled. The page pop is started here without
        /// being awaited.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }
    }
}

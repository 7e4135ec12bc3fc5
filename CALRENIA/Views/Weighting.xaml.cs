/*
 * Shows one shipment's weigh-in or weigh-out record and saves it. The mode comes from
 * Weight.ShipmentStatus: "WEIGHTIN" means weigh-in and any other value means weigh-out. The
 * constructor builds a WeightingViewModel from the record and binds the page to it. Refreshing
 * swaps in a record reloaded from ShipmentService and rebuilds the view model. Complete saves the
 * weight and moves the shipment to its next status, then returns the app to DriverHome.
 */
using CALRENIA.DTO;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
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
    public partial class Weighting : ContentPage
    {
        private WeightingViewModel WeightVM;
        private WeightingModel Weight;
        List<DeliveryNoteModel> DeliveryNotes;
        string ShipmentNo;
        Plugin.Media.Abstractions.MediaFile file;
        ImageStoreModel picWeightIn;
        private Image image;
        private Button btnDelete;
        byte[] ImageBytes;
        


        /// <summary>
        /// Diff is set on the caller's record before the view model reads it. For example,
        /// OUT_Weight 15000 and IN_Weight 9000 give a Diff of 6000.
        /// </summary>
        public Weighting(WeightingModel weight, string shipmentNo, List<DeliveryNoteModel> deliveryNotes)
        {
            InitializeComponent();
            Weight = weight;
            ShipmentNo = shipmentNo;
            DeliveryNotes = deliveryNotes;
            picWeightIn = new ImageStoreModel ();
            weight.Diff = weight.OUT_Weight - weight.IN_Weight;
            WeightVM = new WeightingViewModel(weight);
            BindingContext = WeightVM;
        }

        /// <summary>
        /// The button stays disabled while the save runs, so repeated taps cannot start a second
        /// save. Both paths follow the same sequence: waiting indicator, weight update, status
        /// update, then a two-second confirmation popup.
        /// </summary>
        private async void btnComplete_Clicked(object sender, EventArgs e)
        {
            btnComplete.IsEnabled = false;
            IShipmentService IShipmentSVC = new ShipmentService();
            IImageStoreService IScanDocumentService = new ImageStoreService();

            // A weigh-in record saves with UpdateWhightInStatus and keeps the shipment at
            // "WEIGHTIN". Any other status saves the weigh-out and moves the shipment to
            // "INTRANSIT".
            if (Weight.ShipmentStatus == "WEIGHTIN")
            {
                await PopupNavigation.Instance.PushAsync(new WaitingIndicator());

                if (await IShipmentSVC.UpdateWhightInStatus(Weight) == true)
                {
                    await IShipmentSVC.UpdateStatus(ShipmentNo, "WEIGHTIN", DeliveryNotes,"","","");

                    // The waiting indicator is popped before the confirmation is pushed, so only
                    // one popup is open at a time.
                    await PopupNavigation.Instance.PopAsync();

                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["SaveSuccessfully"], "ALERT"));

                    await Task.Delay(2000);

                    // A new NavigationPage replaces the page stack. The confirmation popup is
                    // still open on its own popup stack, so it is popped afterwards.
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync();
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["SaveNotSuccessful"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new WaitingIndicator());

                if (await IShipmentSVC.UpdateWhightOutStatus(Weight) == true)
                {
                    await IShipmentSVC.UpdateStatus(ShipmentNo, "INTRANSIT", DeliveryNotes,"","","");

                    await PopupNavigation.Instance.PopAsync();

                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["SaveSuccessfully"], "ALERT"));

                    await Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync();
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["SaveNotSuccessful"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                }
            }
            btnComplete.IsEnabled = true;
        }

        /// <summary>
        /// During weigh-in there is no out-weight yet, so the weigh-out and total sections are
        /// hidden. For other statuses the XAML defaults are kept.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Weight.ShipmentStatus == "WEIGHTIN")
            {
                stckWeightOut.IsVisible = false;
                stckWeightTotal1.IsVisible = false; 
            }

        }
        /// <summary>
        /// Reloads the record synchronously. Weigh-in looks it up by shipment, shipping code and
        /// truck, and weigh-out looks it up by shipping code and weighting ID.
        /// </summary>
        private void ImgRefrest_Tapped(object sender, EventArgs e)
        {
            IShipmentService IShipmentService = new ShipmentService();
            // The old reference is kept because Weight is reassigned below, and its shipping code
            // and truck are copied back afterwards.
            WeightingModel old = Weight;
            if (Weight.ShipmentStatus == "WEIGHTIN")
            {

                Weight = IShipmentService.GetWeightingNo(Weight.ShipmentNo, Weight.ShippingCode, Weight.TruckID);
                Weight.Driver_Name = WeightVM.DriverName;
                // The status is restored so that Complete and OnAppearing still take the weigh-in
                // path after the refresh.
                Weight.ShipmentStatus = "WEIGHTIN";

            }
            else
            {

                Weight = IShipmentService.GetWeightingNoOut(Weight.ShippingCode, Weight.WeightingID);
                Weight.Driver_Name = WeightVM.DriverName;
            }
            // The fetched record may lack these keys, so they are copied from the page and the old
            // record. The next refresh needs them.
            Weight.ShipmentNo = ShipmentNo; Weight.ShippingCode = old.ShippingCode; Weight.TruckID = old.TruckID;
            Weight.Diff = Weight.OUT_Weight - Weight.IN_Weight;
            BindingContext = WeightVM = new WeightingViewModel(Weight);
        }
        /// <summary>
        /// Returning true marks the back press as handled, so only this PopAsync runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }
    }
}

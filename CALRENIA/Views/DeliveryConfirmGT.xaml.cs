/*
 * Confirms a shipment's delivery at its destination and then closes out the shipment. The
 * constructor builds the view model from the shipment and order type and binds it to the page.
 * Tapping the confirm button fills a store record from the shipment and sends it through the image
 * store service. It then marks the record active and calls confirmComplete. That method records a
 * destination checkpoint and sets the status to COMPLETE, then shows an alert and resets the app
 * to the driver home page.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Device;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryConfirmGT : ContentPage
    {
        private Button btnDelete;
        private IImageStoreService imgStoreSvc;
        private ImageStoreModel docStore;
        private Image image;
        DeliveryConfirmGTViewModel deliveryConfirmGTVM;
        public DeliveryConfirmGT(ShipmentModel MShipments, string OrderType)
        {
            InitializeComponent();
            docStore = new ImageStoreModel();
            imgStoreSvc = new ImageStoreService();
            deliveryConfirmGTVM = new DeliveryConfirmGTViewModel(MShipments, OrderType);
            BindingContext = deliveryConfirmGTVM;

        }

        private async void btnConfirmDoc_Clicked(object sender, EventArgs e)
        {
            // Keeps a second tap from starting another confirmation while the awaits below are
            // running; it is re-enabled once the whole flow returns.
            btnConfirmDoc.IsEnabled = false;
            docStore.ShipmentNo = deliveryConfirmGTVM.Shipment.ShipmentNo;
            // Only the first delivery note's ship-to code is used, so the shipment must have at
            // least one delivery note or indexing throws.
            docStore.LocationCode = deliveryConfirmGTVM.Shipment.DeliveryNotes[0].ShipToCode;
            docStore.ShippingCode = deliveryConfirmGTVM.Shipment.ShippingCode;
           
            await imgStoreSvc.ConfirmDestination(docStore);
            // Set only after ConfirmDestination completes, which lets the IsActive guard in
            // confirmComplete pass on this path.
            docStore.IsActive = true;
            await confirmComplete();
            btnConfirmDoc.IsEnabled = true;
        }

        private async Task confirmComplete()
        {
           
            IShipmentService shipmentSvc = new ShipmentService();
            if (docStore.IsActive == true)
            {
                CheckedPointModel checkedPoint = new CheckedPointModel()
                {
                    LocationType = "DES",
                    LocationCode = deliveryConfirmGTVM.Shipment.DeliveryNotes[0].ShipToCode,
                    ShipmentNo = deliveryConfirmGTVM.Shipment.ShipmentNo,
                    DriverLicense = Settings.DriverLicense,
                    TruckLicense = Settings.TruckLicense,
                    CheckoutLatitude = Settings.Latitude,
                   CheckoutLongitude = Settings.Longitude,
                    CheckoutUser = Settings.UserName,
                    Direction = "OUTX"
                };
                // A shipment already in COMPLETE skips the checkpoint, status update and
                // navigation, so the page simply stays open.
                if (deliveryConfirmGTVM.Shipment.ShipmentStatus != "COMPLETE")
                {
                    var origDeliveryNotes = deliveryConfirmGTVM.Shipment.DeliveryNotes;
                    
                    // The waiting indicator covers both service calls and is popped right after
                    // the status update.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);                        
                    await shipmentSvc.CheckPoint(checkedPoint);
                    await shipmentSvc.UpdateStatus(deliveryConfirmGTVM.Shipment.ShipmentNo, "COMPLETE", origDeliveryNotes,"", deliveryConfirmGTVM.Shipment.ScaleNo,"");
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new ConfirmPopup(deliveryConfirmGTVM.Resources["Complete"], deliveryConfirmGTVM.Resources["DeliveryCompleted"], "ALERT"),true);

                    // Keeps the completion alert on screen for two seconds before the page is
                    // replaced.
                    await Task.Delay(2000);

                    // Replacing MainPage drops this page's whole navigation stack, so DriverHome
                    // becomes the new root.
                    Application.Current.MainPage = new NavigationPage(new DriverHome());

                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);                   

                }

            }

        }

        /// <summary>
        /// Pops this page itself and returns true so the platform's default back handling does not
        /// run as well.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }
    }
}

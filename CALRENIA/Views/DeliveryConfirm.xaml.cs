/*
 * Confirms delivery of one shipment at its destination. The driver may record damage on delivery
 * notes through a popup and must sign. Confirming then files each damaged note as a damage case,
 * uploads the signature, records a destination checkout point and sets the shipment to COMPLETE.
 * The signature is kept in sigStore between Signature_Tapped and btnConfirm_Clicked. The page ends
 * by making a fresh DriverHome the main page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Forms;

namespace CALRENIA.Views
{
    public partial class DeliveryConfirm : ContentPage
    {
        DeliveryConfirmViewModel deliveryConfirmVM;
        /// <summary>
        /// Holds the signature image to upload. Signature_Tapped fills its ImageList, and
        /// btnConfirm_Clicked adds the shipment and location codes just before sending it.
        /// </summary>
        ImageStoreModel sigStore = new ImageStoreModel();

        public DeliveryConfirm(ShipmentModel Shipping, string OrderType)
        {
            InitializeComponent();
            deliveryConfirmVM = new DeliveryConfirmViewModel(Shipping, OrderType);
            BindingContext = deliveryConfirmVM;
            // Each time the damage popup sends DeliveryItem, the view model's Refresh runs.
            MessagingCenter.Subscribe<DamageDeliveryConfirm, DeliveryNoteModel>(this, "DeliveryItem", (sender, arg) => deliveryConfirmVM.Refresh());
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Opens the damage popup for the tapped delivery note.
            await PopupNavigation.Instance.PushAsync(new DamageDeliveryConfirm((DeliveryNoteModel)e.Item));
        }

        async void Signature_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DriverSignature());
            // The answer arrives through MessagingCenter on the App instance after the popup is
            // pushed. The handler unsubscribes itself, so each tap listens for one answer only.
            MessagingCenter.Subscribe<DriverSignature, ImageDataModel>((App)Application.Current, "IsConfirm", (signaturePage, arg) =>
            {
                // A null image means no signature came back, so any earlier signature stays.
                if (arg != null)
                {
                    imageSig.Source = ImageSource.FromStream(() => new MemoryStream(arg.ImageBytes));
                    lblSig.IsVisible = false;
                    // The list is replaced rather than appended, so signing again keeps only the
                    // newest signature.
                    sigStore.ImageList = new List<ImageDataModel> { arg };
                }
                MessagingCenter.Unsubscribe<DriverSignature, ImageDataModel>((App)Application.Current, "IsConfirm");
            });
        }

        async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            var shipment = deliveryConfirmVM.Shipment;
            // Without a signature, a warning shows for two seconds and nothing is sent.
            if (sigStore.ImageList.Count == 0)
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(deliveryConfirmVM.Resources["Warning"], deliveryConfirmVM.Resources["PleaseSignature"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
                return;
            }
            // The button stays disabled from here on, because the page is replaced once sending
            // finishes.
            btnConfirm.IsEnabled = false;
            await PopupNavigation.Instance.PushAsync(new WaitingIndicator());
            IDamageService damageSvc = new DamageService();
            // Only notes with a positive Damage count become damage cases. For example, notes with
            // Damage 0, 3 and 1 yield two cases, each carrying the note's quantity unit and the
            // driver's truck and licence.
            foreach (var note in deliveryConfirmVM.DeliveryNotes.Where(dn => dn.Damage > 0))
            {
                damageSvc.DamageCase(new DeliveryItemModel { ShipmentNo = shipment.ShipmentNo, ShippingCode = note.ShippingCode, DeliveryNo = note.DeliveryNo, ItemNo = note.Seq, OrderId = note.OrderId, MaterialCode = note.MaterialCode, DamageQty = note.Damage, DamageUnit = note.QtyUnit, TruckLicense = Settings.TruckLicense, CitizenId = Settings.DriverLicense });
            }
            sigStore.ShipmentNo = shipment.ShipmentNo;
            // The location is the first delivery note's ship-to code, so the shipment needs at
            // least one note.
            sigStore.LocationCode = shipment.DeliveryNotes[0].ShipToCode;
            sigStore.ShippingCode = shipment.ShippingCode;
            IImageStoreService imgStoreSvc = new ImageStoreService();
            await imgStoreSvc.ConfirmDestination(sigStore);
            IShipmentService shipmentSvc = new ShipmentService();
            // Records the checkout at the destination (type DES, direction OUTX) with the
            // latitude, longitude and user name from Settings.
            await shipmentSvc.CheckPoint(new CheckedPointModel
            {
                LocationType = "DES",
                LocationCode = sigStore.LocationCode,
                ShipmentNo = shipment.ShipmentNo,
                DriverLicense = Settings.DriverLicense,
                TruckLicense = Settings.TruckLicense,
                CheckoutLatitude = Settings.Latitude,
                CheckoutLongitude = Settings.Longitude,
                CheckoutUser = Settings.UserName,
                Direction = "OUTX"
            });
            // The status change comes last, after damages, signature and checkout have been sent.
            await shipmentSvc.UpdateStatus(shipment.ShipmentNo, "COMPLETE", shipment.DeliveryNotes, "", shipment.ScaleNo, "");
            await PopupNavigation.Instance.PopAsync();
            await PopupNavigation.Instance.PushAsync(new ConfirmPopup(deliveryConfirmVM.Resources["Complete"], deliveryConfirmVM.Resources["DeliveryCompleted"], "ALERT"));
            await Task.Delay(2000);
            // The success popup is pushed before the main page is swapped, so it stays over the
            // new home page until it is popped.
            Application.Current.MainPage = new NavigationPage(new DriverHome());
            await PopupNavigation.Instance.PopAsync();
        }
    }
}

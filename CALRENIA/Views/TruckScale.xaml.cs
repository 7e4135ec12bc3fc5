/*
 * Records a truck scale ticket number for a shipment, either typed in or scanned as a barcode, and
 * then moves the shipment to INTRANSIT. Each scan plays a beep loaded from an embedded MP3
 * resource. The field takes a scanned value only while it is empty. Complete saves a
 * TruckScaleModel through the shipment service. Only if that succeeds does it update the status
 * with the delivery notes handed to the constructor, and on success it restarts the app at the
 * driver home page.
 */
using CALRENIA.Models;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using System;
using System.Collections.Generic;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Plugin.SimpleAudioPlayer;
using Application = Xamarin.Forms.Application;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckScale : ContentPage
    {
          IShipmentService shimentSvc;
        public TruckScaleViewModel TruckScaleVM;
        ISimpleAudioPlayer simpleAudioPlayer;
        public ZXingScannerPage scannerPage;
        public string shipmentNO;
        List<DeliveryNoteModel> deliveryNotes;

        public TruckScale(string shipmentNo, List<DeliveryNoteModel> deliveryNoteS)
        {
            InitializeComponent();

            shipmentNO = shipmentNo;
            deliveryNotes = deliveryNoteS;
            shimentSvc = new ShipmentService();
            TruckScaleVM = new TruckScaleViewModel();

            simpleAudioPlayer = Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            // The stream is read from the assembly's manifest resources, so the MP3 must be
            // embedded in this assembly under exactly this name.
            var file = GetType().Assembly.GetManifestResourceStream("CALRENIA.Audio.Beep.mp3");
            simpleAudioPlayer.Load(file);


            BindingContext = TruckScaleVM;
        }

        private async void btnComplete_Clicked(object sender, EventArgs e)
        {

            //save
            shimentSvc = new ShipmentService();
            TruckScaleModel truckScale = new TruckScaleModel();

            truckScale.TruckScaleNo = txtTruckScaleNumber.Text;
            truckScale.ShipmentNo = shipmentNO;

            var truckScaleSaved = shimentSvc.TruckScale(truckScale);
            // The status update runs only after the scale record is saved; either failure shows
            // the same alert and keeps this page open.
            if (await truckScaleSaved)
            {
                var deliveryUpdate = shimentSvc.UpdateStatus(shipmentNO, "INTRANSIT", deliveryNotes, "", "", "");
                // An empty string from UpdateStatus counts as success, and any other text is
                // treated as failure.
                if (await deliveryUpdate == "")
                {
                    await DisplayAlert("บันทึกข้อมูลสำเร็จ ", " ", "ปิด");
                    // Replacing MainPage discards the current navigation stack instead of popping
                    // back through it.
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                }
                else
                {
                    await DisplayAlert("ไม่สามารถบันทึกได้", " ", "ปิด");
                }
            }
            else
            {
                await DisplayAlert("ไม่สามารถบันทึกได้", " ", "ปิด");
            }

        }


        void Handle_OnScanResult(ZXing.Result result)
        {
            try
            {
                // Scanner results can arrive off the UI thread, so the beep and the Entry update
                // are marshalled onto the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    simpleAudioPlayer.Play();
                    // A value already typed or scanned is kept, so later scans only beep.
                    if (string.IsNullOrEmpty(txtTruckScaleNumber.Text))
                        txtTruckScaleNumber.Text = result.Text;

                }
                  );


            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returning true suppresses the default back behaviour in favour of an animated pop.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }
    }

}

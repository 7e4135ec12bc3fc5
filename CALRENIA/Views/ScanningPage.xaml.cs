/*
 * Implements a barcode-scanning page that moves a driver's shipment through its delivery steps.
 * The constructor stores the shipment details the caller passes and loads a beep sound.
 * OnAppearing then labels the step the driver is expected to scan next and configures the scanner.
 * Each decoded barcode reaches Handle_OnScanResult on the main thread, where its text is paired
 * with the stored delivery status to pick a single step handler. The step handlers call
 * ShipmentService, show Rg popups, and then either push a Weighting page or replace the app's main
 * page with DriverHome.
 */
using System;
using System.Collections.Generic;
using CALRENIA.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using static ZXing.Net.Mobile.Forms.ZXingScannerView;
using System.Threading;
using ZXing.Mobile;
using System.Threading.Tasks;
using System.Reflection;
using Plugin.SimpleAudioPlayer;
using TMS.Dto;
using CALRENIA.Services;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanningPage : ContentPage
    {
        #region Variable
        ScanningPageViewModel ScanningPageVM;
        ISimpleAudioPlayer simpleAudioPlayer;
        /// <summary>
        /// Deliverystatus is set only from the constructor argument and drives the scan dispatch.
        /// The label in OnAppearing reads the status from ScanningPageVM.UserInfo instead.
        /// </summary>
        string ShipmentNo, ScaleNo, ShippingCode, DriverName, Deliverystatus, TruckLicenses, Dockings;
        List<DeliveryNoteModel> DeliveryNotes = new List<DeliveryNoteModel>();
        /// <summary>
        /// This flag alternates between results. A processed result sets it false, and the next
        /// result that arrives only sets it back to true and re-enables the scanner, without
        /// dispatching that result.
        /// </summary>
        bool _isScanning = true;
        #endregion
        /// <summary>
        /// Every argument is kept in a field for the step handlers. deliveryNotes is stored as a
        /// reference, not a copy, and is later passed on to Weighting and UpdateStatus.
        /// </summary>
        public ScanningPage(string shipmentNo, string sclaleNo, string shippingCode, List<DeliveryNoteModel> deliveryNotes, string driverName, string deliveryStatus, string TruckLicense, string docking)
        {
            InitializeComponent();
            ScanningPageVM = new ScanningPageViewModel();

            DeliveryNotes = deliveryNotes;
            ShipmentNo = shipmentNo;
            ShippingCode = shippingCode;
            ScaleNo = sclaleNo;
            DriverName = driverName;
            Deliverystatus = deliveryStatus;
            TruckLicenses = TruckLicense;
            Dockings = docking;

            // The player is created and loaded here, before any scan result can arrive, so
            // Handle_OnScanResult can call Play on it straight away.
            simpleAudioPlayer = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            // The manifest name follows the embedded-resource form of root namespace, folder and
            // file name. It must match the build's resource path exactly.
            var audioStream = this.GetType().GetTypeInfo().Assembly.GetManifestResourceStream("CALRENIA.Audio.Beep.mp3");
            simpleAudioPlayer.Load(audioStream);

            BindingContext = ScanningPageVM;
        }

        #region "Event"
        /// <summary>
        /// The result is handled inside BeginInvokeOnMainThread because the code touches scanView,
        /// popups and navigation. The beep plays for every result, including ones the _isScanning
        /// gate drops.
        /// </summary>
        public void Handle_OnScanResult(Result result)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                simpleAudioPlayer.Play();
                if (_isScanning)
                {
                    _isScanning = false;
                    // Analysis and scanning are switched off before the text is parsed, so no
                    // second result can start while this one is being dispatched.
                    scanView.IsAnalyzing = false;
                    scanView.IsScanning = false;

                    // For example, "LOADING-D3" gives type "LOADING" and doccking "D3".
                    // "WEIGHT_IN" has no dash, so type and doccking stay "". With "LOADING-A-B"
                    // only "A" is used as the docking.
                    var resultScan = result.Text.Split('-');
                    string type = "";
                    string doccking = "";
                    if (resultScan.Length > 1)
                    {
                        type = resultScan[0];
                        doccking = resultScan[1];
                    }

                    // Exactly four pairs are accepted, and the comparisons are case-sensitive:
                    // ASSIGNED with WEIGHT_IN, WEIGHTIN with any LOADING-prefixed code, LOADING
                    // with LOADED, and LOADED with WEIGHT_OUT.
                    if (result.Text == "WEIGHT_IN" && Deliverystatus == "ASSIGNED")
                    {
                        ScanWeightIN();
                    }
                    else if (type == "LOADING" && Deliverystatus == "WEIGHTIN")
                    {
                        ScanLoading(doccking);
                    }
                    else if (result.Text == "LOADED" && Deliverystatus == "LOADING")
                    {
                        ScanLoaded();
                    }
                    else if (result.Text == "WEIGHT_OUT" && Deliverystatus == "LOADED")
                    {
                        ScanWeightOut();
                    }
                    else
                    {
                        // In the LOADING status the step text comes from the "LOADINGs" key. Every
                        // other status value is used directly as the resource key, so Resources
                        // needs an entry for each status that can reach this branch.
                        if (Deliverystatus == "LOADING")
                        {
                            await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertScanPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["ScanNotComplete"], ScanningPageVM.Resources["LOADINGs"], ScanningPageVM.Resources["SampleStep"]));
                        }
                        else
                        {
                            await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertScanPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["ScanNotComplete"], ScanningPageVM.Resources[Deliverystatus], ScanningPageVM.Resources["SampleStep"]));
                        }

                        // The main page is replaced while the alert popup is still showing. The
                        // popup is removed two seconds later.
                        Application.Current.MainPage = new NavigationPage(new DriverHome());
                        await Task.Delay(2000);
                        await PopupNavigation.Instance.PopAsync();
                    }

                    // The step handlers are async void and are not awaited, so scanning resumes
                    // while their service calls and popups may still be running.
                    scanView.IsAnalyzing = true;
                    scanView.IsScanning = true;
                }
                else
                {
                    _isScanning = true;
                    scanView.IsAnalyzing = true;
                    scanView.IsScanning = true;
                }
            });
        }
        /// <summary>
        /// Shows a waiting indicator while the inbound weight is fetched. A missing record or an
        /// IN_Weight of 0 counts as not weighed in and sends the driver home. Otherwise the record
        /// is filled in and handed to the Weighting page.
        /// </summary>
        private async void ScanWeightIN()
        {
            await PopupNavigation.Instance.PushAsync(new Views.Popups.WaitingIndicator());

            IShipmentService shipmentService = new ShipmentService();

            WeightingModel WeightTruck = shipmentService.GetWeightingNo(ShipmentNo, ShippingCode, TruckLicenses);

            if (WeightTruck == null || WeightTruck.IN_Weight == 0)
            {
                // The indicator is popped first in both branches, so only one popup is on the
                // stack when the next popup is pushed or the page is navigated.
                await PopupNavigation.Instance.PopAsync();
                await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["NotWeighedIn"], "ALERT"));
                await Task.Delay(1000);
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await PopupNavigation.Instance.PopAsync();
                WeightTruck.ShipmentNo = ShipmentNo;
                // Only the weigh-in path sets ShipmentStatus on the model. ScanWeightOut leaves it
                // as the service returned it.
                WeightTruck.ShipmentStatus = "WEIGHTIN";

                WeightTruck.Driver_Name = DriverName;
                WeightTruck.ShippingCode = ShippingCode;
                WeightTruck.TruckID = TruckLicenses;
                await Navigation.PushAsync(new Weighting(WeightTruck, ShipmentNo, DeliveryNotes));

            }
        }
        /// <summary>
        /// Checks whether this truck may check in at the scanned docking. "PASS" records the
        /// docking on the user's current shipment and shows its detail popup. "QUEUE" warns the
        /// driver and returns home. Any other reply just closes the indicator with no message.
        /// </summary>
        private async void ScanLoading(string docking)
        {
            try
            {
                await PopupNavigation.Instance.PushAsync(new Views.Popups.WaitingIndicator());

                ShipmentModel shipment = ScanningPageVM.UserInfo.ShipmentData;
                IShipmentService shipmentService = new ShipmentService();
                string loading = shipmentService.CheckCheckInDocking(ShippingCode, TruckLicenses, docking);
                await PopupNavigation.Instance.PopAsync();
                if (loading == "PASS")
                {
                    // DockingNo is written onto ScanningPageVM.UserInfo.ShipmentData before that
                    // same object is passed to PopupDetail.
                    shipment.DockingNo = docking;
                    await PopupNavigation.Instance.PushAsync(new Views.Popups.PopupDetail(shipment));
                }
                else if (loading == "QUEUE")
                {
                    await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["NotYetQueue"], "ALERT"));
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Stamps the truck licence onto the user's current shipment and saves it through
        /// UpdateLoadShipment. Both outcomes show a two-second popup and then return to DriverHome;
        /// they differ only in title and message.
        /// </summary>
        private async void ScanLoaded()
        {
            ShipmentModel shipment = ScanningPageVM.UserInfo.ShipmentData;
            shipment.TruckLicense = TruckLicenses;

            IShipmentService shipmentService = new ShipmentService();
            bool result = await shipmentService.UpdateLoadShipment(shipment);
            if (result)
            {
                await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Complete"], ScanningPageVM.Resources["SaveSuccessfully"], "ALERT"));
                // Here the delay comes before the main page is replaced. ScanLoading and
                // ScanWeightOut replace the page first and then wait.
                await Task.Delay(2000);
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["SaveNotSuccess"], "ALERT"));
                await Task.Delay(2000);
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }

        }
        /// <summary>
        /// Has the same flow as ScanLoaded, but saves through UpdateInvoiceShipment.
        /// </summary>
        private async void ScanInvoice()
        {
            ShipmentModel shipment = ScanningPageVM.UserInfo.ShipmentData;
            shipment.TruckLicense = TruckLicenses;

            IShipmentService shipmentService = new ShipmentService();
            bool result = await shipmentService.UpdateInvoiceShipment(shipment);
            if (result)
            {
                await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Complete"], ScanningPageVM.Resources["SaveSuccessfully"], "ALERT"));
                await Task.Delay(2000);
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["SaveNotSuccess"], "ALERT"));
                await Task.Delay(2000);
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }
        }
        /// <summary>
        /// When ScaleNo is the string "0", no weight is looked up. The shipment is set straight to
        /// INTRANSIT, with its delivery notes and three empty strings, and the driver returns home.
        /// </summary>
        private async void ScanWeightOut()
        {
            IShipmentService shipmentService = new ShipmentService();
            if (ScaleNo == "0")
            {
                await shipmentService.UpdateStatus(ShipmentNo, "INTRANSIT", DeliveryNotes, "", "", "");

                await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Complete"], ScanningPageVM.Resources["SaveSuccessfully"], "ALERT"));
                await Task.Delay(2000);
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                // The outbound weight is looked up by shipping code and scale number, not by
                // shipment number as on weigh-in. A null result or an OUT_Weight of 0 is treated
                // as not weighed out.
                WeightingModel WeightTruck = shipmentService.GetWeightingNoOut(ShippingCode, ScaleNo);

                if (WeightTruck == null || WeightTruck.OUT_Weight == 0)
                {
                    await PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(ScanningPageVM.Resources["Warning"], ScanningPageVM.Resources["NotWeighedOut"], "ALERT"));
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {

                    WeightTruck.ShipmentNo = ShipmentNo;
                    WeightTruck.Driver_Name = DriverName;
                    WeightTruck.ShippingCode = ShippingCode;
                    WeightTruck.TruckID = TruckLicenses;
                    await Navigation.PushAsync(new Weighting(WeightTruck, ShipmentNo, DeliveryNotes));
                }


            }
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The label is chosen from the status in UserInfo.DriverInfo, copied into the view
            // model here on each appearance.
            ScanningPageVM.DeliveryStatus = ScanningPageVM.UserInfo.DriverInfo.DeliveryStatus;

            // Each status shows the step to scan next: ASSIGNED shows WeighIn, WEIGHTIN shows
            // Docking, LOADING shows LOADED, and LOADED shows WeighOut. Any other status leaves
            // the label blank.
            if (ScanningPageVM.DeliveryStatus == "ASSIGNED")
            {
                lblJobstatus.Text = ScanningPageVM.Resources["WeighIn"];
            }
            else if (ScanningPageVM.DeliveryStatus == "WEIGHTIN")
            {
                lblJobstatus.Text = ScanningPageVM.Resources["Docking"];
            }
            else if (ScanningPageVM.DeliveryStatus == "LOADING")
            {
                lblJobstatus.Text = ScanningPageVM.Resources["LOADED"];
            }
            else if (ScanningPageVM.DeliveryStatus == "LOADED")
            {
                lblJobstatus.Text = ScanningPageVM.Resources["WeighOut"];
            }
            else
            {
                lblJobstatus.Text = "";
            }

            scanView.IsEnabled = true;
            scanView.IsAnalyzing = true;
            scanView.IsScanning = true;

            // The callback always returns true, so Device.StartTimer repeats it every three
            // seconds. Autofocus is skipped while IsScanning is false, for example after
            // OnDisappearing.
            Device.StartTimer(new TimeSpan(0, 0, 0, 3, 0), () =>
            {
                if (scanView.IsScanning)
                {
                    scanView.AutoFocus();
                }
                return true;
            });

            // Only these four formats are decoded. After an initial 300 ms, frames are analysed
            // every 150 ms, with at least one second between continuous results, on the back
            // camera.
            scanView.Options = new MobileBarcodeScanningOptions
            {
                PossibleFormats = new List<BarcodeFormat>
                {
                    BarcodeFormat.CODE_128,
                    BarcodeFormat.QR_CODE,
                    BarcodeFormat.DATA_MATRIX,
                    BarcodeFormat.CODABAR
                },
                TryHarder = true,
                DelayBetweenContinuousScans = 1000,
                AutoRotate = true,
                PureBarcode = true,
                UseFrontCameraIfAvailable = false,
                DelayBetweenAnalyzingFrames = 150,
                InitialDelayBeforeAnalyzingFrames = 300,
                UseNativeScanning = false,
            };

            var thread = new Thread(() => {

                Thread.Sleep(1000);
            });

            thread.Start();

        }
        protected override void OnDisappearing()
        {
            // Scanning is switched off before the base handler runs, so the scanner stops when
            // another page or DriverHome replaces this one.
            this.scanView.IsScanning = false;
            base.OnDisappearing();
        }

        private void ScanInvoice_Tapped(object sender, EventArgs e)
        {
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;

namespace CALRENIA.Views
{
    /// <summary>
    /// Delivery Information Entry View
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadCheck : ContentPage
    {
        #region Class members
        /// <summary>
        /// View Model
        /// </summary>
        public LoadCheckViewModel loadCheckVM;

        /// <summary>
        /// QR code/Barcode scanner page
        /// </summary>
        public ZXing.Net.Mobile.Forms.ZXingScannerPage scannerPage;

        private ISimpleAudioPlayer simpleAudioPlayer;
        private string MaterialCode = "";
        private string OldMatCode = "";
        public string shipmentNO;
        public string shippingCODE;
        public string docking;
        private ImageStoreModel sigStore = new ImageStoreModel();

        public List<PalletModel> palletMs = new List<PalletModel>();

        public List<DeliveryNoteModel> deliveryNotes = new List<DeliveryNoteModel>();
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the page for one shipment. Handle_OnScanResult and addPalletList read
        /// deliveryNotes[0].DeliveryItems[0].OrderId.Substring(0, 2), so the shipment must carry at
        /// least one note whose first item has an OrderId of two or more characters.
        /// </summary>
        public LoadCheck(ShipmentModel shipment)
        {
            // ToList takes a separate list, so adding or removing notes on the shipment later does
            // not change what this page looks orders up in.
            deliveryNotes = shipment.DeliveryNotes.ToList();
            InitializeComponent();
            loadCheckVM = new LoadCheckViewModel();
            shipmentNO = shipment.ShipmentNo;
            shippingCODE = shipment.ShippingCode;
            docking = shipment.DockingNo;

            // Initialize Simple audio player
            this.simpleAudioPlayer = Plugin.SimpleAudioPlayer.CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();


            // setup the audio player with the beep sound to be played
            var assembly = this.GetType().Assembly;
            // The name must match the embedded resource's manifest name exactly. A mismatch gives
            // a null stream rather than an exception.
            var audioStream = assembly.GetManifestResourceStream("CALRENIA.Audio.Beep.mp3");

            this.simpleAudioPlayer.Load(audioStream);

            this.BindingContext = loadCheckVM;
        }
        #endregion

        #region events
        /// <summary>
        /// Fills the first empty field with each scan: sale order first, then pallet number. Once
        /// both hold text, further scans only beep. UI changes are marshalled to the main thread.
        /// The try guards only the dispatch call; anything thrown inside the queued lambda runs
        /// later, outside it.
        /// </summary>
        private void Handle_OnScanResult(Result result)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    simpleAudioPlayer.Play();
                    // The first order's prefix picks the mode for the whole page. With "OM" the
                    // scanned order is accepted as is. Otherwise it must match an OrderId among
                    // the delivery items.
                    if (deliveryNotes[0].DeliveryItems[0].OrderId.Substring(0, 2) == "OM")
                    {
                        if (string.IsNullOrEmpty(txtSaleOrderNO.Text))
                        {
                            txtSaleOrderNO.Text = result.Text;
                            gridZXing.IsVisible = false;
                            scanView.IsEnabled = false;
                            this.scanView.IsAnalyzing = false;
                        }
                        else if (!string.IsNullOrEmpty(txtSaleOrderNO.Text) && string.IsNullOrEmpty(txtPalletNo.Text))
                        {
                            txtPalletNo.Text = result.Text;
                            gridZXing.IsVisible = false;
                            scanView.IsEnabled = false;
                            this.scanView.IsAnalyzing = false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(txtSaleOrderNO.Text))
                        {
                            txtSaleOrderNO.Text = result.Text;
                            bool isTrue = true;
                            OldMatCode = "";
                            MaterialCode = "";
                            // Searches every item of every note. If the same OrderId appears more
                            // than once, the last match's material codes win.
                            foreach (var item in deliveryNotes)
                            {
                                foreach (var it in item.DeliveryItems)
                                {
                                    if (txtSaleOrderNO.Text == it.OrderId)
                                    {
                                        OldMatCode = it.OldMatCode;
                                        MaterialCode = it.MaterialCode;
                                    }
                                }
                            }
                            // An order counts as found only when its OldMatCode is non-empty. A
                            // matching item with an empty OldMatCode is rejected like an unknown
                            // order.
                            if (OldMatCode.Length > 0)
                            {
                                isTrue = true;
                                gridZXing.IsVisible = false;
                                scanView.IsEnabled = false;
                            }
                            else
                            {
                                isTrue = false;
                            }


                            if (!isTrue)
                            {
                                // Clearing the field before the popup means the next scan goes to
                                // the sale order again, not to the pallet.
                                txtSaleOrderNO.Text = "";
                                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["NotFoundOrder"], "ALERT"), true);
                                // The warning stays up for 2 seconds and then dismisses itself; no
                                // tap is needed.
                                await Task.Delay(2000);
                                await PopupNavigation.Instance.PopAsync(true);
                            }
                            else
                            {
                                if (txtSaleOrderNO.Text == result.Text)
                                {
                                    txtSaleOrderNO.Text = result.Text;
                                    gridZXing.IsVisible = false;
                                    scanView.IsEnabled = false;
                                    this.scanView.IsAnalyzing = false;
                                }
                            }
                            if (string.IsNullOrEmpty(txtSaleOrderNO.Text))
                            {
                                gridZXing.IsVisible = false;
                                scanView.IsEnabled = false;
                            }
                        }
                        else if (!string.IsNullOrEmpty(txtSaleOrderNO.Text) && string.IsNullOrEmpty(txtPalletNo.Text))
                        {
                            txtPalletNo.Text = result.Text;
                            gridZXing.IsVisible = false;
                            scanView.IsEnabled = false;
                            this.scanView.IsAnalyzing = false;
                        }
                    }

                });
            }
            catch { }

        }

        /// <summary>
        /// The button stays disabled until the whole check, popup and add have finished, so
        /// repeated taps cannot add the same pallet twice.
        /// </summary>
        private async void btnNext_Clicked(object sender, EventArgs e)
        {
            btnNext.IsEnabled = false;
            // With pallets already recorded, the new pallet number is checked against each of them
            // first. Any text int.TryParse accepts passes as quantity, including zero and
            // negatives.
            if(palletMs.Count() > 0 && !string.IsNullOrEmpty(txtPalletNo.Text) && !string.IsNullOrEmpty(txtSaleOrderNO.Text) && int.TryParse(txtQuantities.Text, out _))
            {
                bool IsCheckPallet = false;
                // The count comes from loadCheckVM.Pallets but palletMs is indexed. This relies on
                // both holding the same entries, which addPalletList keeps by assigning palletMs
                // to Pallets after every add.
                for (int i = 0; i < loadCheckVM.Pallets.Count(); i++)
                {
                    // IsCheckPallet ends true only when no recorded pallet has this number. The
                    // first duplicate shows the warning and stops the loop.
                    if(palletMs[i].PalletNo != txtPalletNo.Text && !string.IsNullOrEmpty(txtPalletNo.Text))
                    {
                        IsCheckPallet = true;
                    }
                    else
                    {
                        IsCheckPallet = false;
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["WarningPallet"], "ALERT"), true);
                        await Task.Delay(3000);
                        await PopupNavigation.Instance.PopAsync(true);
                        break;
                    }
                }

                if(IsCheckPallet)
                {
                    await addPalletList();
                }
            }
            else if (string.IsNullOrEmpty(txtPalletNo.Text)  || string.IsNullOrEmpty(txtSaleOrderNO.Text) || !int.TryParse(txtQuantities.Text, out _))
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["Information"], "ALERT"), true);
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                // First pallet with valid input: there is nothing to compare against, so it is
                // added directly.
                await addPalletList();
            }
            btnNext.IsEnabled = true;
        }

        /// <summary>
        /// Records the current inputs as one pallet and resets the form for the next scan. Returns
        /// false only when the order lookup fails; the "OM" branch always returns true.
        /// </summary>
        private async Task<bool> addPalletList()
        {

            bool isTrue = true;
            if (deliveryNotes[0].DeliveryItems[0].OrderId.Substring(0, 2) == "OM")
            {
                PalletModel palletM = new PalletModel();
                palletM.ShippingCode = shippingCODE;
                palletM.DockingNo = docking;
                palletM.PalletNo = txtPalletNo.Text;
                palletM.OrderId = txtSaleOrderNO.Text;
                palletM.MaterialCode = MaterialCode;
                palletM.OldMatCode = OldMatCode;
                // Callers check the quantity with int.TryParse first. Otherwise Convert.ToInt32
                // throws FormatException on non-numeric text.
                palletM.LoadQty = Convert.ToInt32(txtQuantities.Text);
                palletM.ShipmentNo = shipmentNO;
                palletMs.Add(palletM);
                loadCheckVM.Pallets = palletMs;

                // Clearing the codes and fields and reopening the scanner readies the page for the
                // next pallet, starting again with the sale order.
                MaterialCode = "";
                OldMatCode = "";
                txtPalletNo.Text = null;
                txtSaleOrderNO.Text = null;
                txtQuantities.Text = null;

                gridZXing.IsVisible = true;
                scanView.IsEnabled = true;
                this.scanView.IsAnalyzing = true;
            }
            else
            {
                OldMatCode = "";
                MaterialCode = "";
                // The order may have been typed rather than scanned, so it is looked up again here
                // with the same rule as in Handle_OnScanResult.
                for (int i = 0; i < deliveryNotes.Count; i++)
                {
                    for (int j = 0; j < deliveryNotes[i].DeliveryItems.Count; j++)
                    {
                        if (txtSaleOrderNO.Text == deliveryNotes[i].DeliveryItems[j].OrderId)
                        {
                            OldMatCode = deliveryNotes[i].DeliveryItems[j].OldMatCode;
                            MaterialCode = deliveryNotes[i].DeliveryItems[j].MaterialCode;
                        }
                    }
                }
                if (OldMatCode.Length > 0)
                {
                    isTrue = true;
                    gridZXing.IsVisible = false;
                    scanView.IsEnabled = false;
                }
                else
                {
                    isTrue = false;
                }

                if (!isTrue)
                {
                    txtSaleOrderNO.Text = "";
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["NotFoundOrder"], "ALERT"), true);
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync(true);
                }
                else
                {
                    PalletModel palletM = new PalletModel();
                    palletM.ShippingCode = shippingCODE;
                    palletM.PalletNo = txtPalletNo.Text;
                    palletM.DockingNo = docking;
                    palletM.OrderId = txtSaleOrderNO.Text;
                    palletM.MaterialCode = MaterialCode;
                    palletM.OldMatCode = OldMatCode;
                    palletM.LoadQty = Convert.ToInt32(txtQuantities.Text);
                    palletM.ShipmentNo = shipmentNO;
                    palletMs.Add(palletM);
                    loadCheckVM.Pallets = palletMs;
                    MaterialCode = "";
                    OldMatCode = "";
                    txtPalletNo.Text = null;
                    txtSaleOrderNO.Text = null;
                    txtQuantities.Text = null;

                    gridZXing.IsVisible = true;
                    scanView.IsEnabled = true;
                    this.scanView.IsAnalyzing = true;
                }
            }
            return isTrue;
        }

        /// <summary>
        /// With no input pending and pallets recorded, goes straight to the summary. With valid
        /// pending input, that pallet is checked for duplicates and added first. Partial input
        /// shows a warning.
        /// </summary>
        private async void btnComplete_Clicked(object sender, EventArgs e)
        {
            btnComplete.IsEnabled = false;
            if (palletMs.Count > 0)
            {
                if (string.IsNullOrEmpty(txtPalletNo.Text) && string.IsNullOrEmpty(txtSaleOrderNO.Text) && string.IsNullOrEmpty(txtQuantities.Text))
                {
                    var data = loadCheckVM.Pallets;

                    await this.Navigation.PushAsync(new SummaryOrder(data, shippingCODE,deliveryNotes));
                }
                else if (!string.IsNullOrEmpty(txtPalletNo.Text) && !string.IsNullOrEmpty(txtSaleOrderNO.Text) && int.TryParse(txtQuantities.Text, out _))
                {
                    if(palletMs.Count() > 0)
                    {
                        bool IsCheckPallet = false;

                        for (int i = 0; i < loadCheckVM.Pallets.Count(); i++)
                        {
                            if (palletMs[i].PalletNo != txtPalletNo.Text)
                            {
                                IsCheckPallet = true;
                            }
                            else
                            {
                                IsCheckPallet = false;
                                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["WarningPallet"], "ALERT"), true);
                                await Task.Delay(3000);
                                await PopupNavigation.Instance.PopAsync(true);
                                break;
                            }
                        }

                        // Short-circuit: addPalletList runs only when no duplicate was found.
                        // Navigation happens only when it also accepted the order.
                        if (IsCheckPallet && await addPalletList())
                        {
                            var data = loadCheckVM.Pallets;

                            await this.Navigation.PushAsync(new SummaryOrder(data, shippingCODE, deliveryNotes));
                        }
                    }

                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["Information"], "ALERT"), true);
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else if (string.IsNullOrEmpty(txtPalletNo.Text) || string.IsNullOrEmpty(txtSaleOrderNO.Text) || !int.TryParse(txtQuantities.Text, out _))
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(loadCheckVM.Resources["Warning"], loadCheckVM.Resources["Information"], "ALERT"), true);
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                // No pallets yet: the summary opens only if this add actually recorded one, since
                // a failed lookup leaves palletMs empty.
                await addPalletList();
                if (palletMs.Count > 0)
                {
                    var data = loadCheckVM.Pallets;

                    await this.Navigation.PushAsync(new SummaryOrder(data,shippingCODE, deliveryNotes));
                }
            }
            btnComplete.IsEnabled = true;
        }

        /// <summary>
        /// Handlers are attached here and detached in OnDisappearing, so returning to the page
        /// never subscribes them twice.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.txtSaleOrderNO.Focused += InputFocused;
            this.txtPalletNo.Focused += InputFocused;
            this.txtSaleOrderNO.Unfocused += InputUnfocused;
            this.txtPalletNo.Unfocused += InputUnfocused;
            this.scanView.AutoFocus();

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.txtSaleOrderNO.Focused -= InputFocused;
            this.txtPalletNo.Focused -= InputFocused;
            this.txtSaleOrderNO.Unfocused -= InputUnfocused;
            this.txtPalletNo.Unfocused -= InputUnfocused;
        }


        /// <summary>
        /// Focusing either entry opens the scanner, so a scan can fill the field instead of typing.
        /// </summary>
        void InputFocused(System.Object sender, System.EventArgs args)
        {
            gridZXing.IsVisible = true;
            this.scanView.IsEnabled = true;
            this.scanView.IsAnalyzing = true;
            this.scanView.AutoFocus();
        }

        void InputUnfocused(System.Object sender, System.EventArgs args)
        {
            gridZXing.IsVisible = false;
            this.scanView.IsEnabled = false;
            this.scanView.IsAnalyzing = false;
            this.scanView.AutoFocus(0, 500);
        }

        /// <summary>
        /// Returning true stops the default back handling; the page pops itself instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();

            return true;
        }

        /// <summary>
        /// Toggles the scanner. Opening it also sets the accepted formats and scan timing.
        /// </summary>
        private void ScanInvoice_Tapped(object sender, EventArgs e)
        {
            if (this.gridZXing.IsVisible)
            {
                this.gridZXing.IsVisible = false;
                this.scanView.IsEnabled = false;
                this.scanView.IsAnalyzing = false;
                this.scanView.AutoFocus(0, 500);
            }
            else
            {
                this.gridZXing.IsVisible = true;
                this.scanView.IsEnabled = true;
                this.scanView.IsAnalyzing = true;
                this.scanView.IsScanning = true;
                // Returning true repeats the callback every 3 seconds. AutoFocus is called only
                // while IsScanning is true.
                Device.StartTimer(TimeSpan.FromSeconds(3), () =>
                {
                    if (scanView.IsScanning)
                    {
                        scanView.AutoFocus();
                    }
                    return true;
                });
                // Only these four formats are decoded. A code that was just read is not read again
                // for 1000 ms.
                this.scanView.Options = new MobileBarcodeScanningOptions
                {
                    PossibleFormats = new List<BarcodeFormat>()
                    {
                        BarcodeFormat.CODE_39 ,BarcodeFormat.QR_CODE, BarcodeFormat.DATA_MATRIX,BarcodeFormat.CODE_128
                    },
                    TryHarder = true,
                    DelayBetweenContinuousScans = 1000,
                    AutoRotate = true,
                    PureBarcode = true,
                    UseFrontCameraIfAvailable = false,
                    DelayBetweenAnalyzingFrames = 150,
                    InitialDelayBeforeAnalyzingFrames = 300,
                    UseNativeScanning = false
                };
                Thread thread = new Thread(() =>
                {
                    Thread.Sleep(1000);
                });
                thread.Start();
            }
        }
        #endregion
    }
}

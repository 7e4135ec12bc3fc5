/*
 * Lets a driver record returned products for one shipment: a reference number and SKU codes are
 * scanned or typed, quantities entered, a signature captured, and everything is sent as one
 * ReturnResult through ShipmentService. Scanner results fill the reference number first and SKUs
 * after it. Next stages each SKU and quantity into productResults.Returns and refreshes the list,
 * while Complete copies the header fields and calls InsertReturn. All handlers share
 * productResults and sigStore, so a signature has to be captured before either submit branch can
 * reach the service. A successful insert replaces the app's root page with DriverHome, and failed
 * or incomplete input shows a timed warning popup.
 */
using CALRENIA.Models;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CALRENIA.Views.Popups.ConfirmPopup;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnProduct : ContentPage
    {
        private CALRENIA.ViewModels.ReturnProductViewModel ReturnProductVM;
        ReturnItemModel products = new ReturnItemModel();
        /// <summary>
        /// Holds the header fields and staged return lines; every handler reads or changes this
        /// single instance until it is submitted.
        /// </summary>
        ReturnResult productResults = new ReturnResult();
        /// <summary>
        /// Replaced with a new store each time a signature is confirmed, so it carries only the
        /// latest signature image.
        /// </summary>
        private ImageStoreModel sigStore;
        private List<ReturnItemModel> productList = new List<ReturnItemModel>();
        Image image;
        string deliverstatus;
        string shippingCode;
        int truckRegisterId;

        public ReturnProduct(string Deliverstatus, string ShippingCode, int TruckRegisterId)
        {
            this.InitializeComponent();

            sigStore = new ImageStoreModel();
            deliverstatus = Deliverstatus;
            shippingCode = ShippingCode;
            truckRegisterId = TruckRegisterId;

            // The view model is given productResults.Returns, the collection the page later
            // appends staged lines to, and supplies the Resources strings used by every popup.
            ReturnProductVM = new CALRENIA.ViewModels.ReturnProductViewModel(productResults.Returns);

            // Numeric keyboards only limit the on-screen keys; the quantity is still checked with
            // int.TryParse before it is used.
            txtProductNubmer.Keyboard = Keyboard.Numeric;
            txtProductQTY.Keyboard = Keyboard.Numeric;
           
            BindingContext = ReturnProductVM;
        }

        private void Handle_OnScanResult(ZXing.Result result)
        {
            try
            {
                // Entry and visibility changes from the scan callback are marshalled to the main
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The first scan fills the reference number and closes the scanner. After
                    // that, every scan is taken as a SKU because both later branches do the same
                    // thing, so a scan equal to the reference number also lands in txtSkuNumber.
                    if (String.IsNullOrEmpty(txtProductNubmer.Text) == true)
                    {
                        txtProductNubmer.Text = result.Text;
                        gridZXing.IsVisible = false;
                        scanViews.IsEnabled = false;
                    }
                    else if (txtProductNubmer.Text == result.Text)
                    {
                        txtSkuNumber.Text = result.Text;
                    }
                    else
                    {
                        txtSkuNumber.Text = result.Text;
                    }

                    // Closes the scanner once both fields hold a value, for example after the
                    // second scan on a fresh form.
                    if (string.IsNullOrEmpty(txtProductNubmer.Text) == false && string.IsNullOrEmpty(txtSkuNumber.Text) == false)
                    {
                        gridZXing.IsVisible = false;
                        scanViews.IsEnabled = false;
                    }
                });
            }
            catch (Exception ex)
            {

            }
        }

        private void ScanProduct_Tapped(object sender, EventArgs e)
        {
            // Keeps the scanner view's enabled state in step with the overlay's visibility, so it
            // is disabled whenever it is hidden.
            if (gridZXing.IsVisible)
            {
                gridZXing.IsVisible = false;
                scanViews.IsEnabled = false;
            }
            else
            {
                gridZXing.IsVisible = true;
                scanViews.IsEnabled = true;
            }
        }
        

        private async void btnComplete_Clicked(object sender, EventArgs e)
        {
            // Stays disabled while popups and the service call are awaited, so the same return is
            // not submitted twice; it is re-enabled after every branch.
            btnComplete.IsEnabled = false;

            IShipmentService services = new ShipmentService();

            // Header fields are copied on each tap, so edits made after a failed submit are used
            // on the next attempt.
            productResults.ImageList = sigStore.ImageList;
            productResults.ReferenceNo = txtProductNubmer.Text;
            productResults.ShippingCode = shippingCode;
            productResults.RegisterId = truckRegisterId;

            // With nothing staged, the form must hold a complete line (reference, SKU, integer
            // quantity) plus a signature, and that line becomes the only return.
            if (productResults.Returns.Count == 0)
            {
                if (string.IsNullOrEmpty(txtProductNubmer.Text) == false && string.IsNullOrEmpty(txtSkuNumber.Text) == false && int.TryParse(txtProductQTY.Text, out _) && sigStore.ImageList.Count > 0)
                {
                    // With Returns empty, addReturnProductList takes its else branch and always
                    // appends the line.
                    await addReturnProductList();
                    if (await services.InsertReturn(productResults) == true)
                    {
                        await PopupNavigation.Instance.PushAsync
                                                           (new ConfirmPopup(ReturnProductVM.Resources["Complete"]
                                                                                , ReturnProductVM.Resources["ProductComplete"]
                                                                                , "ALERT"), true);
                        // The confirmation stays up for two seconds; the root page is replaced
                        // before the popup is popped, so the popup closes over DriverHome.
                        await Task.Delay(TimeSpan.FromSeconds(2));
                        Application.Current.MainPage = new NavigationPage(new DriverHome());
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync
                                                           (new ConfirmPopup(ReturnProductVM.Resources["Warning"]
                                                                                , ReturnProductVM.Resources["WarningReturn"]
                                                                                , "ALERT"), true);
                        await Task.Delay(TimeSpan.FromSeconds(2));
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync
                                                   (new ConfirmPopup(ReturnProductVM.Resources["Warning"]
                                                                        , ReturnProductVM.Resources["WarningReturn"]
                                                                        , "ALERT"), true);
                    await Task.Delay(TimeSpan.FromSeconds(2));
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else if(productResults.Returns.Count > 0 && sigStore.ImageList.Count > 0)
            {
                if (string.IsNullOrEmpty(txtProductNubmer.Text) == false && string.IsNullOrEmpty(txtSkuNumber.Text) == false && int.TryParse(txtProductQTY.Text, out _))
                { 
                    await addReturnProductList();
                }

                if (await services.InsertReturn(productResults) == true)
                {
                    await PopupNavigation.Instance.PushAsync
                                                   (new ConfirmPopup(ReturnProductVM.Resources["Complete"]
                                                                        , ReturnProductVM.Resources["ProductComplete"]
                                                                        , "ALERT"), true);
                    await Task.Delay(TimeSpan.FromSeconds(2));
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync(true);
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync
                                                   (new ConfirmPopup(ReturnProductVM.Resources["Warning"]
                                                                      , ReturnProductVM.Resources["WarningReturn"]
                                                                      , "ALERT"), true);
                    await Task.Delay(TimeSpan.FromSeconds(2));
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync
                                               (new ConfirmPopup(ReturnProductVM.Resources["Warning"]
                                                                    , ReturnProductVM.Resources["WarningReturn"]
                                                                    , "ALERT"), true);
                await Task.Delay(TimeSpan.FromSeconds(2));
                await PopupNavigation.Instance.PopAsync(true);
            }

            btnComplete.IsEnabled = true;
        }

        private async void btnNext_Clicked(object sender, EventArgs e)
        {
            btnNext.IsEnabled = false;

            // A SKU, a reference number and an integer quantity are all required before a line can
            // be staged.
            if (String.IsNullOrEmpty(txtProductNubmer.Text) == true
                || String.IsNullOrEmpty(txtSkuNumber.Text) == true
                || int.TryParse(txtProductQTY.Text, out _) == false)
            {
                await PopupNavigation.Instance.PushAsync
                                               (new ConfirmPopup(ReturnProductVM.Resources["Warning"]
                                                                    , ReturnProductVM.Resources["WarningReturn"]
                                                                    , "ALERT"), true);
                await Task.Delay(TimeSpan.FromSeconds(2));
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await addReturnProductList();

                // The staged-lines section is shown the first time a line is staged.
                listTitleProduct.IsVisible = true;
                stackProducts.IsVisible = true;

                // The refresh indicator covers RefreshData, which includes a one-second delay.
                stackSumProduct.IsRefreshing = true;

                await RefreshData();

                stackSumProduct.IsRefreshing = false;

                // Only SKU and quantity are cleared; the reference number stays, so further lines
                // belong to the same return.
                txtSkuNumber.Text = "";
                txtProductQTY.Text = "";
            }

            btnNext.IsEnabled = true;
        }

        /// <summary>
        /// Stages the form's SKU and quantity as a new ReturnItemModel unless a line with the same
        /// MaterialCode already exists, in which case a three-second warning is shown and nothing
        /// is added.
        /// </summary>
        private async Task addReturnProductList()
        {
            // A fresh instance on each call, so lines already in Returns are not changed by later
            // entries.
            products = new ReturnItemModel();

            if (productResults.Returns.Count > 0)
            {
                bool IsCheckProduct = false;
                // IsCheckProduct ends true only when no staged line matches, because a match sets
                // it false and breaks. For example, with A and B staged, entering C leaves it true
                // and C is added; entering B sets it false at i = 1 and the loop stops.
                for (int i = 0; i < productResults.Returns.Count(); i++)
                {
                    if (productResults.Returns[i].MaterialCode != txtSkuNumber.Text)
                    {
                        IsCheckProduct = true;
                    }
                    else
                    {
                        IsCheckProduct = false;

                        await PopupNavigation.Instance.PushAsync
                                                       (new ConfirmPopup(ReturnProductVM.Resources["Warning"]
                                                                            , ReturnProductVM.Resources["WarningProduct"]
                                                                            , "ALERT"), true);
                        await Task.Delay(TimeSpan.FromSeconds(3));
                        await PopupNavigation.Instance.PopAsync(true);

                        break;
                    }
                }

                if (IsCheckProduct)
                {
                    productResults.ReferenceNo = txtProductNubmer.Text;
                    products.MaterialCode = txtSkuNumber.Text;
                    // Convert.ToInt32 is reached only after each caller has checked this text with
                    // int.TryParse.
                    products.Quantity = Convert.ToInt32(txtProductQTY.Text);
                    productResults.Returns.Add(products);
                }
            }
            else
            {
                productResults.ReferenceNo = txtProductNubmer.Text;
                products.MaterialCode = txtSkuNumber.Text;
                products.Quantity = Convert.ToInt32(txtProductQTY.Text);
                productResults.Returns.Add(products);
            }
        }

        async Task RefreshData()
        {
            // Setting null first makes the list view re-read Returns, because assigning the same
            // collection reference again would not count as a change.
            stackSumProduct.ItemsSource = null;
            stackSumProduct.ItemsSource = productResults.Returns;

            await Task.Delay(TimeSpan.FromMilliseconds(1000));
        }

        protected override bool OnBackButtonPressed()
        {
            // Pops this page with animation and returns true, so the platform does not also run
            // its own back navigation.
            Navigation.PopAsync(true);
            return true;
        }

        private async void SignatrueReturnProduct_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DriverSignature(), true);
            // The handler listens for the "IsConfirm" message from DriverSignature on the App
            // instance and receives the signed image as ImageDataModel.
            MessagingCenter.Subscribe<DriverSignature, ImageDataModel>((App)App.Current, "IsConfirm", async (senders, argss) =>
            {
                if (argss != null)
                {
                    // A new store with one image means a re-signed form replaces the earlier
                    // signature instead of adding to it, and satisfies Complete's signature-count
                    // check.
                    sigStore = new ImageStoreModel();

                    // The stream factory builds a new MemoryStream over the same bytes each time
                    // the image source is loaded.
                    imageSig.Source = ImageSource.FromStream(() => new MemoryStream(argss.ImageBytes));
                    imageSig.HeightRequest = 150;
                    sigStore.ImageList.Add(argss);

                    lblSig.IsVisible = false;
                }

                // Unsubscribes after the first message, even a null one, so repeated taps do not
                // stack handlers that would each replace the signature.
                MessagingCenter.Unsubscribe<DriverSignature, ImageDataModel>((App)App.Current, "IsConfirm");
            });
        }
    }
}

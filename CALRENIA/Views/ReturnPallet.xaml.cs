/*
 * Records the pallets returned for a shipment: up to four pallet type and quantity rows, a
 * reference number typed in or read from a barcode, and a signature image. The constructor keeps
 * the shipping code and truck register id and stores the other arguments in fields. It also gives
 * the four quantity fields numeric keyboards. Complete builds a ReturnResult and sends it through
 * InsertPallet only when at least one row is valid and a signature is present. On success
 * DriverHome becomes the root page; on failure the page stays. The scanner grid and the signature
 * popup each fill in one input.
 */
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnPallet : ContentPage
    {
        private ReturnPalletViewModel ReturnPalletVM;
        private MediaFile file;
        private Image image;
        private Button btnDelete;
        private ImageStoreModel sigStore;
        private byte[] ImageBytes;
        private string Deliverstatus;
        private string DriverName;
        private string ShippingCode;
        private string CitizenId;
        private int TruckRegisterId;

        public ReturnPallet(string deliverstatus, string driverName, string shippingCode, string citizenId, int truckRegisterId)
        {
            InitializeComponent();
            ReturnPalletVM = new ReturnPalletViewModel();
            sigStore = new ImageStoreModel();
            Deliverstatus = deliverstatus;
            DriverName = driverName;
            ShippingCode = shippingCode;
            CitizenId = citizenId;
            TruckRegisterId = truckRegisterId;

            txtTypePalletQTY1.Keyboard = Keyboard.Numeric;
            txtTypePalletQTY2.Keyboard = Keyboard.Numeric;
            txtTypePalletQTY3.Keyboard = Keyboard.Numeric;
            txtTypePalletQTY4.Keyboard = Keyboard.Numeric;
            BindingContext = ReturnPalletVM;
        }

        /// <summary>
        /// Disabling the button for the whole call prevents a second insert while the awaits are
        /// running.
        /// </summary>
        private async void btnComplete_Clicked(object sender, EventArgs e)
        {
            btnComplete.IsEnabled = false;
            CALRENIA.Services.IShipmentService Svc = new Services.ShipmentService();

            ReturnResult dto = new ReturnResult();
            dto.ReferenceNo = txtPalletNubmer.Text;
            dto.ShippingCode = ShippingCode;
            dto.RegisterId = TruckRegisterId;
            dto.ImageList = sigStore.ImageList;

            // Each picker's Title is overwritten with the key of the matching view-model
            // selection, and that Title then serves as the pallet type below.
            selectTypePallet1.Title = ReturnPalletVM.SelectedTypePalletUnit.Key;
            selectTypePallet2.Title = ReturnPalletVM.SelectedTypePalletUnit1.Key;
            selectTypePallet3.Title = ReturnPalletVM.SelectedTypePalletUnit2.Key;
            selectTypePallet4.Title = ReturnPalletVM.SelectedTypePalletUnit3.Key;


            // A row is added only when its type is non-null and its quantity parses as a double in
            // the current culture. For example, "2.5" adds 2.5, while an empty field or "abc"
            // skips the row without any message.
            if (selectTypePallet1.Title != null && double.TryParse(txtTypePalletQTY1.Text, out double quantity1))
            {
                PalletItemModel item1 = new PalletItemModel();
                item1.PalletType = selectTypePallet1.Title;
                item1.Quantity = quantity1;
                dto.Pallets.Add(item1);
            }

            if (selectTypePallet2.Title != null && double.TryParse(txtTypePalletQTY2.Text, out double quantity2))
            {
                PalletItemModel item2 = new PalletItemModel();
                item2.PalletType = selectTypePallet2.Title;
                item2.Quantity = quantity2;
                dto.Pallets.Add(item2);
            }

            if (selectTypePallet3.Title != null && double.TryParse(txtTypePalletQTY3.Text, out double quantity3))
            {
                PalletItemModel item3 = new PalletItemModel();
                item3.PalletType = selectTypePallet3.Title;
                item3.Quantity = quantity3;
                dto.Pallets.Add(item3);
            }

            if (selectTypePallet4.Title != null && double.TryParse(txtTypePalletQTY4.Text, out double quantity4))
            {
                PalletItemModel item4 = new PalletItemModel();
                item4.PalletType = selectTypePallet4.Title;
                item4.Quantity = quantity4;
                dto.Pallets.Add(item4);
            }

            // A missing pallet row and a missing signature both show the same WarningReturn
            // message.
            if (dto.Pallets.Count != 0)
            {
                if (sigStore.ImageList.Count > 0)
                {
                    if (await Svc.InsertPallet(dto))
                    {
                        await PopupNavigation.Instance.PushAsync(new Popups.ConfirmPopup(ReturnPalletVM.Resources["Complete"], ReturnPalletVM.Resources["PalletComplete"], "ALERT"));
                        await Task.Delay(2000);

                        Application.Current.MainPage = new NavigationPage(new DriverHome());
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        // On failure the page stays open with its inputs kept, so the user can
                        // correct them and tap Complete again.
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ReturnPalletVM.Resources["Warning"], ReturnPalletVM.Resources["ErrorTypePallet"], "ALERT"));
                        await Task.Delay(2000);
                        await PopupNavigation.Instance.PopAsync(true);
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ReturnPalletVM.Resources["Warning"], ReturnPalletVM.Resources["WarningReturn"], "ALERT"));
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ReturnPalletVM.Resources["Warning"], ReturnPalletVM.Resources["WarningReturn"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync(true);
            }
            btnComplete.IsEnabled = true;
        }

        /// <summary>
        /// The UI changes are sent to the main thread. The try/catch only covers posting the work,
        /// not exceptions thrown later inside the lambda.
        /// </summary>
        private void Handle_OnScanResult(ZXing.Result result)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A scan only fills an empty field, so text that was typed or scanned earlier
                    // is not overwritten.
                    if (string.IsNullOrEmpty(txtPalletNubmer.Text))
                    {
                        txtPalletNubmer.Text = result.Text;
                    }

                    // Once the field has text, the scanner is hidden and disabled until
                    // ScanPallet_Tapped shows it again.
                    if (!string.IsNullOrEmpty(txtPalletNubmer.Text))
                    {
                        gridZXing.IsVisible = false;
                        scanViews.IsEnabled = false;
                    }
                });
            }
            catch (Exception)
            {


            }

        }

        private void ScanPallet_Tapped(object sender, EventArgs e)
        {
            gridZXing.IsVisible = true;
            scanViews.IsEnabled = true;
        }

        /// <summary>
        /// Returning true cancels the default back handling after the page is popped explicitly.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }

        /// <summary>
        /// The page listens for a single "IsConfirm" message from DriverSignature, with the App as
        /// subscriber, and unsubscribes inside the handler. A null argument leaves the previous
        /// signature in place.
        /// </summary>
        private async void SignatrueReturnPallet_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new DriverSignature(), true);
            MessagingCenter.Subscribe<DriverSignature, ImageDataModel>((App)Application.Current, "IsConfirm", async (signaturePage, arg) =>
            {
                if (arg != null)
                {
                    // A new store replaces the old one, so only the latest signature is kept and
                    // sent.
                    sigStore = new ImageStoreModel();
                    imageSig.Source = ImageSource.FromStream(() =>
                    {
                        // The factory builds a new MemoryStream from the bytes each time the image
                        // source asks for a stream.
                        return new MemoryStream(arg.ImageBytes);
                    });
                    imageSig.HeightRequest = 150;
                    sigStore.ImageList.Add(arg);
                    lblSig.IsVisible = false;
                }
                MessagingCenter.Unsubscribe<DriverSignature, ImageDataModel>((App)Application.Current, "IsConfirm");
            }, null);
        }
    }
}

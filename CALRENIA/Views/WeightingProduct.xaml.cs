/*
 * Shows the weighing for a pallet or return registration and collects photos of the load. The
 * constructor's deliveryStatus decides which sections OnAppearing shows. Each photo taken is added
 * to picPalletProduct.ImageList with its own delete button. Complete checks the record's
 * RegisterType and RegisterStatus together with whether any photo exists. With photos, it checks
 * the driver in through CheckInService and uploads the images against the returned register.
 * Without photos, an "UNLOADING" record is completed with CompleteReturn instead. End Job
 * completes the return, then opens ReturnPalletProduct for a new pallet registration.
 */
using CALRENIA.DTO;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MediaFile = Plugin.Media.Abstractions.MediaFile;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightingProduct : ContentPage
    {
        private WeightingViewModel WeightVM;
        private WeightingModel weight;
        MediaFile file;
        RegisterModel picPalletProduct;
        private Image image;
        private Button btnDelete;
        byte[] ImageBytes;

        /// <summary>
        /// These are kept from the constructor. OnAppearing reads deliveryStatus, and End Job
        /// passes shippingCode and truckLincese to the next page.
        /// </summary>
        string deliveryStatus, shippingCode, truckLincese;
        


        /// <summary>
        /// Diff is set on the caller's record before the view model reads it. For example,
        /// IN_Weight 12000 and OUT_Weight 4000 give a Diff of 8000.
        /// </summary>
        public WeightingProduct(WeightingModel Weights,string DeliveryStatus, string ShippingCode, string TruckLincese)
        {
            InitializeComponent();
            weight = Weights;
            deliveryStatus = DeliveryStatus;
            shippingCode = ShippingCode;
            truckLincese = TruckLincese;
            picPalletProduct = new RegisterModel();
            weight.Diff = weight.IN_Weight - weight.OUT_Weight;
            WeightVM = new WeightingViewModel(Weights);
            BindingContext = WeightVM;
        }

        /// <summary>
        /// The button stays disabled until a branch finishes, so taps cannot overlap. Branch order
        /// matters because the photo checks come first. A "PALLET" record with at least one photo
        /// is checked in, whatever its RegisterStatus. The same record with no photos and status
        /// "UNLOADING" is completed instead. With no photos and any other status, the
        /// TakePicturesBefore warning is shown.
        /// </summary>
        private async void btnComplete_Clicked(object sender, EventArgs e)
        {
            btnComplete.IsEnabled = false;
            IImageStoreService IScanDocumentService = new ImageStoreService();
            ICheckInService CheckSVC = new CheckInService();
            RegisterViewModel register = new RegisterViewModel();

            if (weight.RegisterType == "PALLET" && picPalletProduct.ImageList.Count != 0)
            {
                // MobileCheckIn is synchronous. The first returned register's Id becomes
                // picPalletProduct.Id so that the uploaded images attach to it. If Registers is
                // empty, ToList()[0] throws ArgumentOutOfRangeException.
                register = CheckSVC.MobileCheckIn(weight.CitizenId, weight.ShippingCode, weight.RegisterStatus, weight.WeightingID, weight.IN_Weight);
                picPalletProduct.Id = register.Registers.ToList()[0].Id;
                // On success the app returns to DriverHome under a new NavigationPage. The popup
                // is popped after the swap because popups live on a separate stack.
                if (await IScanDocumentService.CheckIn(picPalletProduct) == true)
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["RegisterComplete"], "ALERT"));

                    await Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["RegisterError"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                }
            }
            else if (weight.RegisterType == "RETURN" && picPalletProduct.ImageList.Count != 0)
            {
                // This branch matches the PALLET branch, selected here by RegisterType "RETURN".
                register = CheckSVC.MobileCheckIn(weight.CitizenId, weight.ShippingCode, weight.RegisterStatus, weight.WeightingID, weight.IN_Weight);
                picPalletProduct.Id = register.Registers.ToList()[0].Id;
                if (await IScanDocumentService.CheckIn(picPalletProduct) == true)
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["RegisterComplete"], "ALERT"));

                    await Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["RegisterError"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                }
            }
            else if (weight.RegisterStatus == "UNLOADING" && weight.RegisterType == "PALLET")
            {
                // Unloading completes with the record Id and OUT_Weight. It takes no photos or
                // check-in. This branch and the RETURN one differ only in their success message
                // key.
                if (CheckSVC.CompleteReturn(weight.Id, weight.OUT_Weight))
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["CompletePallet"], "ALERT"));

                    await Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["RegisterError"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                }
            }
            else if (weight.RegisterStatus == "UNLOADING" && weight.RegisterType == "RETURN")
            {
                if (CheckSVC.CompleteReturn(weight.Id, weight.OUT_Weight))
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["CompleteProduct"], "ALERT"));

                    await Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["RegisterError"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                }
            }
            else
            {
                // Reached when no photo was taken and the record is not being unloaded.
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["TakePicturesBefore"], "ALERT"));

                await Task.Delay(2000);

                await PopupNavigation.Instance.PopAsync();
            }
            btnComplete.IsEnabled = true;
        }
        /// <summary>
        /// Completes the return the same way as the unloading branches. On success it opens a
        /// follow-up registration.
        /// </summary>
        private async void btnEndJob_Clicked(object sender, EventArgs e)
        {
            btnEndJob.IsEnabled = false;
            ICheckInService CheckSVC = new CheckInService();
            IShipmentService IShipmentSVC = new ShipmentService();

            // The success popup is popped before the next page is pushed.
            if (CheckSVC.CompleteReturn(weight.Id, weight.OUT_Weight))
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Complete"], WeightVM.Resources["CompleteProduct"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();

                var registerType = "PALLET";
                var truckID = 0;
                var driverID = "";
                var truckLincese = this.truckLincese;
                var driverName = weight.Driver_Name;
                var citizenID = weight.CitizenId;
                var shippingCode = this.shippingCode;
                var deliveryStatus = "AVAILABLE";

                // The next page gets fixed values: RegisterType "PALLET", status "AVAILABLE",
                // truck ID 0 and an empty driver ID. Driver name, citizen ID, shipping code and
                // truck licence come from this page. It is pushed, not set as MainPage, so back
                // returns here.
                await Navigation.PushAsync(new ReturnPalletProduct(deliveryStatus, driverName, shippingCode, citizenID, truckID, driverID, truckLincese, registerType));

            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["RegisterError"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            btnEndJob.IsEnabled = true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A status not listed here leaves every section at its XAML default.
            switch (deliveryStatus)
            {
                case "AVAILABLE":
                    stckWeightOut.IsVisible = false;
                    stackPict.IsVisible = true;
                    break;
                case "PALLET":
                    stckWeightOut.IsVisible = false;
                    stackPict.IsVisible = true;
                    break;
                // While unloading, the out-weight and total are shown and both photo areas are
                // hidden, so no photos can be taken.
                case "UNLOADINGPALLET":
                    stckWeightOut.IsVisible = true;
                    stckWeightTotal.IsVisible = true;
                    stackPict.IsVisible = false;
                    stackScrollPict.IsVisible = false;
                    break;
                // RETURN only shows the photo area; the weigh-out section keeps its XAML default.
                case "RETURN":
                    stackPict.IsVisible = true;
                    break;
                // Only this status shows the End Job button.
                case "UNLOADINGRETURN":
                    stckWeightOut.IsVisible = true;
                    stckWeightTotal.IsVisible = true;
                    stackPict.IsVisible = false;
                    stackScrollPict.IsVisible = false;
                    btnEndJob.IsVisible = true;
                    break;

            }
        }
        /// <summary>
        /// Asks for camera permission only when it is not already granted. The request's result is
        /// read back from the returned dictionary.
        /// </summary>
        private async void stckTakePicturePalletProduct_Tapped(object sender, EventArgs e)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (status != PermissionStatus.Granted)
            {
                var dic = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                status = dic[Permission.Camera];
            }

            if (status == PermissionStatus.Granted)
            {
                // TakePhotoAsync returns null when no photo is produced, for example when the user
                // cancels.
                file = await CrossMedia.Current.TakePhotoAsync
                (
                   new StoreCameraMediaOptions
                   {
                       DefaultCamera = CameraDevice.Rear,
                       AllowCropping = false,
                       DisableCklickSound = true,
                       AlbumName = "eRegisterDriver",
                   }
                );



                if (file == null)
               {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["TakePictureError"], "ALERT"));

                    await Task.Delay(2000);

                    await PopupNavigation.Instance.PopAsync();
                    return;

                }
                // The whole photo is read into memory for upload. Disposing the reader also
                // disposes the stream.
                Stream stream = file.GetStream();


                Byte[] ImageBytes;
                using (BinaryReader br = new BinaryReader(stream))
                {
                    ImageBytes = br.ReadBytes((int)stream.Length);
                }

                var photo = file;
                // The thumbnail opens a fresh stream from the MediaFile when it loads, and
                // disposes the MediaFile at that point.
                image = new Image
                {
                    Source = ImageSource.FromStream(() =>
                    {
                        Stream imageStream = photo.GetStream();
                        photo.Dispose();
                        return imageStream;
                    }),
                    HeightRequest = 160,
                    WidthRequest = 120
                };

                ImageDataModel imageData = new ImageDataModel();

                // The description is the file name after the last '/'. For example,
                // "/storage/Pictures/IMG_1.jpg" gives "IMG_1.jpg". A path with no '/' gives 0 from
                // LastIndexOf + 1, so the whole path is kept.
                imageData.Descriptions = file.Path.Substring(file.Path.LastIndexOf('/') + 1);
                imageData.FileData = ImageBytes;
                imageData.FileSize = ImageBytes.Length;
                // Adding to this list is what lets Complete's photo branches run.
                picPalletProduct.ImageList.Add(imageData);

                ////////การกดลบรูปภาพพาเล็ท////////
                btnDelete = new Button
                {
                    Text = "X",
                    HeightRequest = 24,
                    BackgroundColor = Color.White,
                    WidthRequest = 7,
                    TextColor = Color.FromHex("#3498db"),
                    BorderRadius = 7,
                    Margin = 2
                };

                StackLayout stackLayoutImg = new StackLayout
                {
                    Children = { image, btnDelete }
                };
                AbsoluteLayout absoluteLayout = new AbsoluteLayout
                {
                    Children = { stackLayoutImg }
                };
                stackPict.Children.Add(absoluteLayout);

                // The handler closes over this photo's own imageData and stackLayoutImg. Deleting
                // removes exactly that thumbnail and its upload entry, even though the btnDelete
                // field is overwritten by later photos.
                btnDelete.Clicked += async (s, ev) =>
                {
                    bool answer = await DisplayAlert(WeightVM.Resources["DeletePicture"], "", WeightVM.Resources["Delete"], WeightVM.Resources["Cancle"]);
                    if (answer)
                    {
                        absoluteLayout.Children.Remove(stackLayoutImg);
                        picPalletProduct.ImageList.Remove(imageData);
                    }
                };
            }
            else if (status != PermissionStatus.Unknown)
            {
                // Shown when permission is denied or restricted. An Unknown status ends silently.
                await  PopupNavigation.Instance.PushAsync(new ConfirmPopup(WeightVM.Resources["Warning"], WeightVM.Resources["PermissionDenied"], "CLOSE"));

                await Task.Delay(2000);

                await PopupNavigation.Instance.PopAsync();
            }
        }
        private void ImgRefrest_Tapped(object sender, EventArgs e)
        {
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

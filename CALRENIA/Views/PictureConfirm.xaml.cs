/*
 * Collects up to three truck photos and saves them with the shipment record. The constructor
 * stores the register id and truck license and binds the page to a new view model. Each tap on the
 * picture frame captures an image through PictureProvider, adds a thumbnail with its own delete
 * button to stackTakePic, and appends the image bytes to picStore. Confirm copies picStore's list,
 * the license and the register id onto the view model's ShipmentData and calls UpdateLoadShipment.
 * It shows a popup for about two seconds and then makes DriverHome the root whether or not the
 * save worked. With no pictures it only shows a warning.
 */
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureConfirm : ContentPage
    {
        private PictureConfirmViewModel pictureConfirmVM;
        private ImageStoreModel picStore;
        private MediaFile file;
        private string truckLicense;
        private int registerId;
        private ImageDataModel imageTruckBack;
        private ImageDataModel imageTruckLeft;
        private ImageDataModel imageTruckRight;
        private CALRENIA.Services.IImageStoreService imgStoreSvc;
        private Image image;
        private Button btnDelete;


        public PictureConfirm(int RegisterId, string TruckLicense)
        {
            InitializeComponent();

            pictureConfirmVM = new PictureConfirmViewModel();
            truckLicense = TruckLicense;
            registerId = RegisterId;
            picStore = new ImageStoreModel();
            imgStoreSvc = new Services.ImageStoreService();
            BindingContext = pictureConfirmVM;
        }

        /// <summary>
        /// The button stays disabled while the awaits run, so repeated taps cannot start a second
        /// upload; it is enabled again at the end.
        /// </summary>
        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            btnConfirm.IsEnabled = false;
            CALRENIA.Services.IShipmentService Svc = new Services.ShipmentService();

            if (picStore.ImageList.Count() > 0)
            {
                ShipmentModel dto = pictureConfirmVM.UserInfo.ShipmentData;
                dto.ImageList = picStore.ImageList;

                dto.TruckLicense = truckLicense;
                dto.TruckRegisterId = registerId;

                if (await Svc.UpdateLoadShipment(dto))
                {
                    // The main page is swapped before the popup is popped, so the popup stays on
                    // screen over DriverHome until PopAsync runs.
                    await PopupNavigation.Instance.PushAsync(new Popups.ConfirmPopup(pictureConfirmVM.Resources["Complete"], pictureConfirmVM.Resources["SaveSuccessfully"], "ALERT"));
                    await Task.Delay(2000);

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync(true);
                }
                else
                {
                    // A failed save also leaves this page for DriverHome, so the captured photos
                    // are dropped, not kept for a retry.
                    await PopupNavigation.Instance.PushAsync(new Popups.ConfirmPopup(pictureConfirmVM.Resources["Warning"], pictureConfirmVM.Resources["SaveNotSuccess"], "ALERT"));
                    await Task.Delay(2000);
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Popups.ConfirmPopup(pictureConfirmVM.Resources["Warning"], pictureConfirmVM.Resources["PleaseTakePicture"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync(true);

            }
            btnConfirm.IsEnabled = true;
        }

        /// <summary>
        /// Returning true cancels the platform's default back handling; the page is popped with
        /// animation instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }

        /// <summary>
        /// A cancelled capture returns null and nothing changes. When three images are already
        /// stored, the new file is ignored.
        /// </summary>
        async void TakePicture_Tapped(object sender, EventArgs e)
        {
            MediaFile file = await PictureProvider.TakeAndCrop(pictureConfirmVM);
            if (file == null)
                return;

            if (picStore.ImageList.Count() < 3)
            {
                pictureConfirmVM.IsBusy = true;

                var absoluteLayout = new AbsoluteLayout();

                var stackLayoutImg = new StackLayout();
                stackLayoutImg.Orientation = StackOrientation.Vertical;
                stackLayoutImg.VerticalOptions = LayoutOptions.Center;
                stackLayoutImg.HorizontalOptions = LayoutOptions.Center;
                stackLayoutImg.WidthRequest = 150;
                stackLayoutImg.HeightRequest = 150;

                // FromStream takes a factory that runs when the image loads, not here; it disposes
                // the MediaFile after taking its stream.
                var imageTakePic = new Image
                {
                    Source = ImageSource.FromStream(() =>
                    {
                        var stream = file.GetStream();
                        file.Dispose();
                        return stream;
                    }),
                    WidthRequest = 150,
                    HeightRequest = 150,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center
                };

                var btnDelete = new Button
                {
                    Text = pictureConfirmVM.Resources["Delete"],
                    HeightRequest = 30,
                    WidthRequest = 60,
                    FontSize = 16,
                    ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 8),
                    ImageSource = "FileTrash.png",
                    CornerRadius = 5,
                    BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["AccentRedCancel"],
                    HorizontalOptions = LayoutOptions.Start,
                    FontFamily = "THNiramitIT"
                };

                // The variable is declared before the delete handler so the closure can see it; it
                // gets its value further down, before the button can be tapped.
                ImageDataModel imageItem = null;

                btnDelete.Clicked += async (s, EventArgs) =>
                 {
                     bool DeleteImg = await DisplayAlert(pictureConfirmVM.Resources["DeletePicture"], "", pictureConfirmVM.Resources["Delete"], pictureConfirmVM.Resources["Cancel"]);
                     if (DeleteImg == true)
                     {
                         absoluteLayout.Children.Remove(stackLayoutImg);
                         picStore.ImageList.Remove(imageItem);
                         // Going from 3 images to 2 shows and enables the frame again. Deleting
                         // the last image leaves the frame as it was, because it only hides at
                         // three.
                         if (picStore.ImageList.Count() > 0 && picStore.ImageList.Count() < 3)
                         {
                             frameImg.IsVisible = true;
                             frameImg.IsEnabled = true;
                         }
                     }
                 };


                stackLayoutImg.Children.Add(imageTakePic);
                stackLayoutImg.Children.Add(btnDelete);
                imageItem = new ImageDataModel
                {
                    ImageBytes = file.GetStreamWithImageRotatedForExternalStorage().ReadFully(),
                    ImageName = truckLicense + "US" + registerId + DateTime.Now.GetLongString()
                };
                picStore.ImageList.Add(imageItem);
                // Each photo gets its own new AbsoluteLayout, so Children.Count is 0 at this
                // point: the thumbnail sits at proportional x 0.9, y 0, and is 150 by 150.
                absoluteLayout.Children.Add(stackLayoutImg, new Rectangle(.9, absoluteLayout.Children.Count * 0.2, 150, 150), AbsoluteLayoutFlags.PositionProportional);
                stackTakePic.Children.Add(absoluteLayout);

                // At three images the frame is hidden and disabled, which blocks further captures
                // until one is deleted.
                if (picStore.ImageList.Count() >= 3)
                {
                    frameImg.IsVisible = false;
                    frameImg.IsEnabled = false;
                }
                // IsBusy is only set on this path, so clearing it here covers every case that set
                // it.
                pictureConfirmVM.IsBusy = false;
            }
        }
    }
}

/*
 * Collects photos of a shipment at loading time, lets the driver pick a dock, and submits both
 * through the shipment service. The constructor loads the docks for the shipment's shipping code
 * and preselects its current dock. TakePicture_Tapped captures a photo, stores it in picStore and
 * builds a thumbnail with its own delete handler, and updateSelectDock keeps the chosen dock name
 * in dockingTemp. btnConfirm_Clicked copies dockingTemp and the stored images onto the shipment,
 * submits them, and returns to DriverHome on success. The frameImg prompt hides after the first
 * photo and reappears when the last photo is deleted, keeping it in step with picStore.ImageList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        LoadingPageViewModel LoadingPageVM;
        readonly ImageStoreModel picStore;
        readonly Image image;
        readonly Button btnDelete;
        readonly ShipmentModel shipment;
        readonly IShipmentService shipmentSvc;
        /// <summary>
        /// Docks available to this shipment, restricted in the constructor to entries whose
        /// ShippingCode matches the shipment's.
        /// </summary>
        List<MstDockingModel> allDocking = new List<MstDockingModel>();
        /// <summary>
        /// Dock name chosen in the picker, starting as the shipment's own DockingNo; it is written
        /// to the shipment only when Confirm is pressed, so backing out leaves the shipment's dock
        /// unchanged.
        /// </summary>
        string dockingTemp;

        public LoadingPage(ShipmentModel Shipment)
        {
            InitializeComponent();
            shipment = Shipment;
            dockingTemp = shipment.DockingNo;
            picStore = new ImageStoreModel();
            shipmentSvc = new ShipmentService();

            // All docks are fetched and then filtered locally, so the picker lists only docks for
            // this shipment's shipping code.
            allDocking = shipmentSvc.GetAllDocking();
            allDocking = allDocking.Where(d => d.ShippingCode == shipment.ShippingCode).ToList();
            LoadingPageVM = new LoadingPageViewModel(allDocking);
            BindingContext = LoadingPageVM;

            if (LoadingPageVM.alldocking.Count() > 0)
            {
                // FindIndex yields -1 when no dock name equals the shipment's DockingNo, and
                // assigning -1 to a Picker leaves it with no selection.
                int dockIndex = LoadingPageVM.alldocking
                    .FindIndex(d => d.DockName == shipment.DockingNo);
                pckSelectDock.SelectedIndex = dockIndex;
            }
        }

        private async void TakePicture_Tapped(object sender, EventArgs e)
        {
            // Only camera permission is checked first; when it is missing, storage and camera are
            // requested together.
            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (status != PermissionStatus.Granted)
            {
                var responseRequest = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage, Permission.Camera);
                responseRequest.TryGetValue(Permission.Storage, out PermissionStatus storageStatus);
                responseRequest.TryGetValue(Permission.Camera, out PermissionStatus cameraStatus);

                // Media is initialized when either permission comes back granted, but the method
                // continues only if camera was granted, so a denied storage permission alone does
                // not stop the capture.
                if (storageStatus == PermissionStatus.Granted || cameraStatus == PermissionStatus.Granted)
                {
                    // Permission was granted, now check if storage is initialized!
                    await CrossMedia.Current.Initialize();
                }
                if (cameraStatus != PermissionStatus.Granted)
                    return;
            }


            // Every capture uses the same file name in the "Sample" directory at small photo size.
            var file = await CrossMedia.Current.TakePhotoAsync(
                new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small,
                    Directory = "Sample",
                    Name = "PickingImageTmp.png"
                });

            // A null file, such as after a cancelled capture, adds nothing and leaves the page
            // unchanged.
            if (file == null)
                return;

            // The bytes are read from disk straight away for upload, while the displayed
            // ImageSource opens the file stream only when the image is first drawn.
            var imageItem = new ImageDataModel
            {
                Image = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                }),
                ImageByte = File.ReadAllBytes(file.Path),
                ImageName = file.Path.Substring((file.Path.LastIndexOf("/") + 1), (file.Path.Length) - (file.Path.LastIndexOf("/") + 1)),
                ImagePath = file.Path,
                ShipmentId = shipment.ShipmentId,
                ShippingCode = shipment.ShippingCode,
                TopicImage = "1"
            };

            picStore.ImageList.Add(imageItem);

            // Each photo gets its own container, and the delete handler captures this container,
            // stackLayoutImg and imageItem, so a tap removes exactly this photo from both the
            // screen and picStore.
            AbsoluteLayout absoluteLayout = new AbsoluteLayout();
            // Declared before the handler so the lambda can capture it; it is assigned further
            // down, before any tap can happen.
            StackLayout stackLayoutImg = null;

            TapGestureRecognizer tabDeleteImage = new TapGestureRecognizer();
            tabDeleteImage.Tapped += async (s, EventArgs) =>
            {
                // Asks for confirmation with localized texts; Cancel keeps the photo.
                if (await DisplayAlert(LoadingPageVM.Resources["DeletePicture"], "", LoadingPageVM.Resources["Delete"], LoadingPageVM.Resources["Cancel"]))
                {
                    absoluteLayout.Children.Remove(stackLayoutImg);
                    picStore.ImageList.Remove(imageItem);
                    // When the last photo is removed, the capture prompt is shown and enabled
                    // again.
                    if (picStore.ImageList.Count() < 1)
                    {
                        frameImg.IsEnabled = true;
                        frameImg.IsVisible = true;
                    }
                }
            };

            // Thumbnail side length, shared by the frame, the image and the layout bounds below.
            var sizeStackLayout = 90;

            Frame frameImage = new Frame
            {
                Padding = 2,
                CornerRadius = 5,
                WidthRequest = sizeStackLayout,
                HeightRequest = sizeStackLayout,
                HasShadow = false
            };

            frameImage.Content = new Image
            {
                Source = imageItem.Image,
                HeightRequest = sizeStackLayout,
                Aspect = Aspect.AspectFit,
            };

            // White "X" badge that serves as the tap target for deleting this photo.
            StackLayout stackLayoutDelete = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 22,
                WidthRequest = 22,
                Padding = new Thickness(0, 1),
                BackgroundColor = Color.FromRgb(255, 255, 255),
                Children = {
                    new Label{
                        Text = "X",
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HeightRequest = 22,
                        FontSize = 15,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.Black
                    }
                },
            };
            // Stacks the thumbnail frame with the badge frame, which is pushed toward the end of
            // the row.
            stackLayoutImg = new StackLayout()
            {
                WidthRequest = sizeStackLayout,
                HeightRequest = sizeStackLayout,
                Children = {
                    frameImage,
                    new Frame{
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HeightRequest = 22,
                        WidthRequest = 22,
                        Padding = 1,
                        Content = stackLayoutDelete
                    },
                },
            };
            stackLayoutDelete.GestureRecognizers.Add(tabDeleteImage);
            // With PositionProportional only x and y are proportions, so (0, 0) pins the thumbnail
            // to the top-left while the size stays absolute at 90 + 15 = 105 on each side.
            stackLayoutImg.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0, 0, sizeStackLayout + 15, sizeStackLayout + 15));
            stackLayoutImg.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);

            absoluteLayout.Children.Add(stackLayoutImg);
            // A relative basis of 0.2 asks a parent FlexLayout for one fifth of the line per
            // thumbnail, and a grow of 0 stops it from stretching to fill leftover space.
            Xamarin.Forms.FlexLayout.SetBasis(absoluteLayout, new FlexBasis(0.2f, true));
            Xamarin.Forms.FlexLayout.SetGrow(absoluteLayout, 0);
            stackPict.Children.Add(absoluteLayout);
            // The prompt is hidden once a photo exists and only comes back through the delete
            // handler.
            frameImg.IsEnabled = false;
            frameImg.IsVisible = false;

        }

        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            // The button stays disabled across all the awaits below, so repeated taps cannot
            // submit the same shipment twice; it is re-enabled at the end.
            btnConfirm.IsEnabled = false;

            // A submission needs at least one photo; otherwise the same warning as a failed upload
            // is shown.
            if (picStore.ImageList.Count() > 0)
            {
                await PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);

                shipment.DockingNo = dockingTemp;
                shipment.ImageList = picStore.ImageList;

                bool result = await shipmentSvc.UpdateLoadingShipment(shipment);
                // The waiting indicator is removed before the result is checked, so it disappears
                // on both success and failure.
                await PopupNavigation.Instance.PopAsync(true);
                if (result)
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(LoadingPageVM.Resources["Complete"],
                                                        LoadingPageVM.Resources["TakePictureComplete"], "ALERT"), true);
                    // The root page is replaced while the confirmation popup is still showing, and
                    // the popup is dismissed one second later.
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await Task.Delay(1000);
                    await PopupNavigation.Instance.PopAsync(true);
                }
                else
                {
                    // On failure the page stays open with its photos and chosen dock, so the user
                    // can press Confirm again.
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(LoadingPageVM.Resources["Warning"],
                                                        LoadingPageVM.Resources["PictureError"], "ALERT"), true);
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(LoadingPageVM.Resources["Warning"],
                                                        LoadingPageVM.Resources["PictureError"], "ALERT"), true);
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync(true);
            }
            btnConfirm.IsEnabled = true;
        }

        /// <summary>
        /// Returning true takes over the hardware back button, and the page pops itself with
        /// animation instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }

        private async void updateSelectDock(object sender, EventArgs e)
        {
            // The picker's item text is read one second after the change, not at the moment of the
            // event.
            await Task.Delay(1000);
            Picker picker = (Picker)sender;
            // The dock name at the current SelectedIndex replaces dockingTemp, which
            // btnConfirm_Clicked later copies onto the shipment.
            var selection = pckSelectDock.Items[pckSelectDock.SelectedIndex];
            dockingTemp = selection;
        }
    }
}

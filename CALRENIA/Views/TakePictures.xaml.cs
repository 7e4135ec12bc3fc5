/*
 * Builds a page that collects three sets of truck photos for one shipment and submits them
 * together: out-of-origin photos, left-side photos and front photos. Each tap handler checks and,
 * if needed, requests camera and storage permission, takes a small compressed photo, and shows it
 * as a thumbnail with its own delete button. It also encodes the photo as base64 into an
 * ImageDataModel, which it appends to one of three RegisterModel fields that are created when
 * first needed. The confirm handler calls the image store only when all three models exist and
 * each holds an image. It sends the main model with the first left and front images appended for
 * one CheckIn call, then removes those two entries again.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TMS.Dto;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakePictures : ContentPage
    {
        /// <summary>
        /// Serves as the BindingContext; supplies the localized Resources strings for popups and
        /// the VehRegNo copied into each model's TruckCode.
        /// </summary>
        TakePicturesViewModel takePicturesVM;
        MediaFile file;
        /// <summary>
        /// Gathers the out-of-origin photos and is the only model passed to CheckIn, carrying the
        /// first left and front images only while that call runs.
        /// </summary>
        RegisterModel truckRegister;
        /// <summary>
        /// Gathers the left-side photos; only the first entry of its ImageList is ever submitted.
        /// </summary>
        RegisterModel truckRegisterPicL;
        /// <summary>
        /// Gathers the front photos; only the first entry of its ImageList is ever submitted.
        /// </summary>
        RegisterModel truckRegisterPicF;
        Xamarin.Forms.Image image;
        Button btnDelete;
        /// <summary>
        /// Holds the bytes of the most recently read photo and is overwritten on every read, so
        /// handlers copy it into a local before encoding.
        /// </summary>
        byte[] ImageBytes;
        /// <summary>
        /// Used as the prefix of every image name and as the second folder segment of every image
        /// path.
        /// </summary>
        string shippingCode;
        /// <summary>
        /// Used as the first folder segment of every image path.
        /// </summary>
        string citizenId;
        /// <summary>
        /// Copied into each model's Id only at submit time, not when the models are created.
        /// </summary>
        int registerId;

        public TakePictures(string ShippingCode, string CitizenId, int RegisterId)
        {
            // Must run before the fields below are used, so that the named XAML elements the
            // handlers reference exist.
            InitializeComponent();
            shippingCode = ShippingCode;
            citizenId = CitizenId;
            registerId = RegisterId;
            takePicturesVM = new TakePicturesViewModel();
            BindingContext = takePicturesVM;
        }

        /// <summary>
        /// Submits all photos in a single CheckIn call, then shows a success or warning popup for
        /// two seconds.
        /// </summary>
        async void btnConfirm_Clicked(System.Object sender, System.EventArgs e)
        {
            // Disables the confirm stack so that another tap cannot start a second submit while
            // CheckIn is awaited; both outcome branches enable it again.
            stkButtonConfirm.IsEnabled = false;
            // Stays false when any model is missing or empty, which sends control to the warning
            // popup without calling the service.
            bool result = false;
            IImageStoreService imageStore = new ImageStoreService();
            if(truckRegister != null && truckRegisterPicL != null && truckRegisterPicF != null)
            {
                // The counts are checked as well as the nulls because the delete buttons can empty
                // a list after its model was created.
                if (truckRegister.ImageList.Count() > 0 && truckRegisterPicL.ImageList.Count() > 0 && truckRegisterPicF.ImageList.Count() > 0)
                {
                    truckRegister.Id = registerId;
                    truckRegisterPicL.Id = registerId;
                    truckRegisterPicF.Id = registerId;
                    // Appends only the first left and first front image. For example, with 2
                    // out-of-origin, 3 left and 1 front photo, the list sent has 4 entries: both
                    // out-of-origin images, then the first left and the first front image.
                    truckRegister.ImageList.Add(truckRegisterPicL.ImageList.FirstOrDefault());
                    truckRegister.ImageList.Add(truckRegisterPicF.ImageList.FirstOrDefault());
                    result = await imageStore.CheckIn(truckRegister);
                    // Removes the last two entries, which are exactly the two appended above, so a
                    // retry after a failed CheckIn sends the same set again; in the example, a
                    // count of 4 becomes RemoveRange(2, 2) and leaves the two out-of-origin
                    // images.
                    truckRegister.ImageList.RemoveRange(truckRegister.ImageList.Count - 2, 2);
                }
            }

            if(result)
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(takePicturesVM.Resources["Complete"], takePicturesVM.Resources["TakePictureComplete"], "ALERT"));
                await Task.Delay(2000);
                stkButtonConfirm.IsEnabled = true;
                // Replaces the whole navigation stack with a new NavigationPage rooted at
                // DriverHome, so this page cannot be reached with the back button.
                Application.Current.MainPage = new NavigationPage(new DriverHome()); 
                // PopupNavigation.Instance is application-wide, so the popup pushed before the
                // root swap is still on top and is removed here.
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                stkButtonConfirm.IsEnabled = true;
                // The models keep their images after a failure, so the user can tap confirm again
                // without retaking photos.
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(takePicturesVM.Resources["Warning"], takePicturesVM.Resources["PictureError"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            stkButtonConfirm.IsEnabled = true;

        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so the platform's default back
        /// action does not run; the page pops itself instead, and that pop is not awaited.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }

        /// <summary>
        /// Takes a front photo, shows it in stackPictFrontCar, and records it in truckRegisterPicF
        /// under the name ending "-F.jpg".
        /// </summary>
        async void stckPictureCheckFrontCar_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Both statuses are checked first so that the system request dialog appears only
                // when a permission is missing; the two are then requested together.
                var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    var result = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                    // The request returns a dictionary keyed by permission, and the statuses are
                    // replaced with its answers.
                    cameraStatus = result[Permission.Camera];
                    storageStatus = result[Permission.Storage];
                }

                // If either permission is still not granted, the handler ends without taking a
                // photo or enabling confirm.
                if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    // TakePhotoAsync returns null when the user leaves the camera without a photo,
                    // which is why each block below checks file.
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "B2BCheckInMobile",
                        SaveToAlbum = false,
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 10
                    });

                    // These locals shadow the image field of the same name, so each thumbnail gets
                    // its own image and container.
                    Xamarin.Forms.Image image;
                    StackLayout stackLayoutImg = new StackLayout();

                    if (file != null)
                    {
                        image = new Xamarin.Forms.Image() { Aspect = Aspect.AspectFill };
                        // The Image calls this factory when it loads its picture; the factory
                        // opens a stream from the MediaFile and then disposes the MediaFile.
                        image.Source = ImageSource.FromStream(() =>
                        {
                            var stream = file.GetStream();
                            file.Dispose();
                            return stream;
                        });

                        image.AutomationId = "imgTakePicture";
                        image.Margin = 0;

                        Button btnDelete = new Button();
                        btnDelete.BorderRadius = 0;
                        btnDelete.BackgroundColor = Color.White;
                        btnDelete.HeightRequest = 22;
                        btnDelete.WidthRequest = 22;
                        // The negative margin pulls the small button outward over the corner of
                        // its container.
                        btnDelete.Margin = -10;
                        btnDelete.Text = "X";
                        btnDelete.TextColor = Color.Red;
                        btnDelete.Padding = 20;
                        btnDelete.FontSize = 16;

                        AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                        absoluteLayout.IsClippedToBounds = true;

                        // Image Container
                        AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0f, 0.5f, 150, 100));
                        // PositionProportional makes only X and Y proportional: the image sits at
                        // the left edge (0) and is centred vertically (0.5), while 150 by 100 stay
                        // absolute sizes; the button's bounds of (1, 0) place it at the top-right
                        // corner, at 20 by 20.
                        AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);

                        // background Remove Button Container
                        AbsoluteLayout.SetLayoutBounds(btnDelete, new Rectangle(1f, 0f, 20, 20));
                        AbsoluteLayout.SetLayoutFlags(btnDelete, AbsoluteLayoutFlags.PositionProportional);

                        // Each delete button captures its own stackLayoutImg. It removes the list
                        // entry at that thumbnail's current child index minus one, so the index
                        // stays correct after earlier thumbnails are removed; for example, the
                        // second thumbnail at child index 2 maps to ImageList[1].
                        btnDelete.Clicked += async (s, EventArgs) =>
                        {
                            // DisplayAlert returns true only when the accept button is tapped, and
                            // the cancel button leaves both the list and the thumbnail unchanged.
                            var confirmDelete = await DisplayAlert("ต้องการลบรูปใช่หรือไม่", "", "ลบ", "ยกเลิก");
                            if (confirmDelete)
                            {
                                truckRegisterPicF.ImageList.RemoveAt(stackPictFrontCar.Children.IndexOf(stackLayoutImg) - 1);
                                stackPictFrontCar.Children.Remove(stackLayoutImg);
                            }
                        };

                        // Add Image And Remove Button to Stack
                        absoluteLayout.Children.Add(image);
                        absoluteLayout.Children.Add(btnDelete);
                        stackLayoutImg.Children.Add(absoluteLayout);
                        stackLayoutImg.Margin = 2;

                        // This repeats the enclosing null check, so the block always runs when the
                        // thumbnail is built.
                        if (file != null)
                        {
                            using (var imageStream = file.GetStream())
                            using (var memoryStream = new MemoryStream())
                            {
                                imageStream.CopyTo(memoryStream);
                                ImageBytes = memoryStream.ToArray();
                            }

                            // The main model is created here too, so it exists even if only front
                            // photos are taken, but no image is added to it in this handler.
                            if (truckRegister == null)
                            {
                                truckRegister = new RegisterModel();
                                truckRegister.TruckCode = takePicturesVM.VehRegNo;
                                truckRegister.Latitude = "";
                                truckRegister.Longitude = "";
                                truckRegister.ImageList = new List<ImageDataModel>();
                            }
                        }

                        // Each new thumbnail is appended after the existing children, which keeps
                        // the child order the same as the order of the ImageList.
                        stackPictFrontCar.Children.Add(stackLayoutImg);

                        // Sets a flex basis of 8 for the take-picture frame and 2 for each
                        // thumbnail.
                        FlexLayout.SetBasis(frameTakePicFrontCar, 8);
                        FlexLayout.SetBasis(stackLayoutImg, 2);
                    }

                    // This block reads the photo's bytes again on its own and records them in the
                    // front model; it runs under the same condition as the thumbnail block above.
                    if (file != null)
                    {
                        using (var imageStream = file.GetStream())
                        using (var memoryStream = new MemoryStream())
                        {
                            imageStream.CopyTo(memoryStream);
                            ImageBytes = memoryStream.ToArray();
                        }

                        var imageBytes = ImageBytes;

                        // Created on the first front photo with empty coordinates and an empty
                        // list, so later photos append to the same model.
                        if (truckRegisterPicF == null)
                        {
                            truckRegisterPicF = new RegisterModel();
                            truckRegisterPicF.TruckCode = takePicturesVM.VehRegNo;
                            truckRegisterPicF.Latitude = "";
                            truckRegisterPicF.Longitude = "";
                            truckRegisterPicF.ImageList = new List<ImageDataModel>();
                        }

                        if (imageBytes != null)
                        {
                            // Every front photo gets the same name. For example, shippingCode "S1"
                            // and citizenId "C9" give "S1-F.jpg" in folder "C9/S1".
                            truckRegisterPicF.ImageList.Add(
                                new ImageDataModel
                                {
                                    ImageData = Convert.ToBase64String(imageBytes),
                                    ImageName = shippingCode + "-F.jpg",
                                    ImageFolderPath = citizenId + "/" + shippingCode,
                                    ImageDescription = ""
                                });

                        }
                    }

                    // Runs after any attempt with permissions granted, including one where the
                    // camera was left without a photo.
                    btnConfirm.IsEnabled = true;
                }

            }
            catch (TaskCanceledException)
            {
                // Cancellation thrown by the permission or camera calls ends the handler quietly;
                // other exceptions are not caught here.
                return;
            }
        }

        /// <summary>
        /// Takes an out-of-origin photo, shows it in stackPict, and records it in the main model,
        /// which is the one sent to CheckIn.
        /// </summary>
        async void stckPictureCheckOutOrigin_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Uses the same permission check-then-request sequence as the front handler,
                // requesting both permissions together only when one is missing.
                var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    var result = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                    cameraStatus = result[Permission.Camera];
                    storageStatus = result[Permission.Storage];
                }

                if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    // Uses the same capture options as the other handlers, so every photo is
                    // stored in the same directory, at the same size and with the same
                    // compression.
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "B2BCheckInMobile",
                        SaveToAlbum = false,
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 10
                    });

                    Xamarin.Forms.Image image;
                    StackLayout stackLayoutImg = new StackLayout();

                    if (file != null)
                    {
                        image = new Xamarin.Forms.Image() { Aspect = Aspect.AspectFill };
                        // As in the front handler, the Image calls this factory when it loads its
                        // picture, and the factory then disposes the MediaFile.
                        image.Source = ImageSource.FromStream(() =>
                        {
                            var stream = file.GetStream();
                            file.Dispose();
                            return stream;
                        });

                        image.AutomationId = "imgTakePicture";
                        image.Margin = 0;

                        Button btnDelete = new Button();
                        btnDelete.BorderRadius = 0;
                        btnDelete.BackgroundColor = Color.White;
                        btnDelete.HeightRequest = 22;
                        btnDelete.WidthRequest = 22;
                        btnDelete.Margin = -10;
                        btnDelete.Text = "X";
                        btnDelete.TextColor = Color.Red;
                        btnDelete.Padding = 20;
                        btnDelete.FontSize = 16;

                        AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                        absoluteLayout.IsClippedToBounds = true;

                        // Image Container
                        AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0f, 0.5f, 150, 100));
                        AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);

                        // background Remove Button Container
                        AbsoluteLayout.SetLayoutBounds(btnDelete, new Rectangle(1f, 0f, 20, 20));
                        AbsoluteLayout.SetLayoutFlags(btnDelete, AbsoluteLayoutFlags.PositionProportional);

                        // Deletes from truckRegister at the thumbnail's index in stackPict minus
                        // one, using the same offset rule as the front handler's delete button.
                        btnDelete.Clicked += async (s, EventArgs) =>
                        {
                            var confirmDelete = await DisplayAlert("ต้องการลบรูปใช่หรือไม่", "", "ลบ", "ยกเลิก");
                            if (confirmDelete)
                            {
                                truckRegister.ImageList.RemoveAt(stackPict.Children.IndexOf(stackLayoutImg) - 1);
                                stackPict.Children.Remove(stackLayoutImg);
                            }
                        };

                        // Add Image And Remove Button to Stack
                        absoluteLayout.Children.Add(image);
                        absoluteLayout.Children.Add(btnDelete);
                        stackLayoutImg.Children.Add(absoluteLayout);
                        stackLayoutImg.Margin = 2;

                        if (file != null)
                        {
                            using (var imageStream = file.GetStream())
                            using (var memoryStream = new MemoryStream())
                            {
                                imageStream.CopyTo(memoryStream);
                                ImageBytes = memoryStream.ToArray();
                            }

                            // Copied into a local so that the base64 conversion below uses the
                            // bytes read just above.
                            var imageBytes = ImageBytes;

                            if (truckRegister == null)
                            {
                                truckRegister = new RegisterModel();
                                truckRegister.TruckCode = takePicturesVM.VehRegNo;
                                truckRegister.Latitude = "";
                                truckRegister.Longitude = "";
                                truckRegister.ImageList = new List<ImageDataModel>();
                            }

                            if (imageBytes != null)
                            {
                                // Every photo from this handler has the name shippingCode followed
                                // by "-out(origin).jpg" and the description "out-origin", unlike
                                // the empty descriptions used for the left and front photos.
                                truckRegister.ImageList.Add(
                                    new ImageDataModel
                                    {
                                        ImageData = Convert.ToBase64String(imageBytes),
                                        ImageName = shippingCode + "-out(origin).jpg",
                                        ImageFolderPath = citizenId + "/" + shippingCode,
                                        ImageDescription = "out-origin"
                                    });
                            }
                        }

                        // Thumbnails are appended in capture order, which keeps each one's child
                        // index aligned with its position in truckRegister.ImageList.
                        stackPict.Children.Add(stackLayoutImg);

                        FlexLayout.SetBasis(frameTakePic, 8);
                        FlexLayout.SetBasis(stackLayoutImg, 2);
                    }

                    // This block only re-reads the bytes into ImageBytes and creates the left
                    // model if it is missing; it adds no image to that model.
                    if (file != null)
                    {
                        using (var imageStream = file.GetStream())
                        using (var memoryStream = new MemoryStream())
                        {
                            imageStream.CopyTo(memoryStream);
                            ImageBytes = memoryStream.ToArray();
                        }

                        if (truckRegisterPicL == null)
                        {
                            truckRegisterPicL = new RegisterModel();
                            truckRegisterPicL.TruckCode = takePicturesVM.VehRegNo;
                            truckRegisterPicL.Latitude = "";
                            truckRegisterPicL.Longitude = "";
                            truckRegisterPicL.ImageList = new List<ImageDataModel>();
                        }
                    }

                    // Like the front handler, this enables confirm only when both permissions
                    // ended up granted.
                    btnConfirm.IsEnabled = true;
                }

            }
            catch (TaskCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Takes a left-side photo, shows it in stackPictLL, and records it in truckRegisterPicL
        /// under the name ending "-L.jpg".
        /// </summary>
        async void stckPictureCheckL_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    // Asks for both permissions in one request, so the user may see the system
                    // dialog for each one still missing.
                    var result = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                    cameraStatus = result[Permission.Camera];
                    storageStatus = result[Permission.Storage];
                }

                if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "B2BCheckInMobile",
                        SaveToAlbum = false,
                        PhotoSize = PhotoSize.Small,
                        CompressionQuality = 10
                    });

                    Xamarin.Forms.Image image;
                    StackLayout stackLayoutImg = new StackLayout();

                    if (file != null)
                    {
                        image = new Xamarin.Forms.Image() { Aspect = Aspect.AspectFill };
                        image.Source = ImageSource.FromStream(() =>
                        {
                            // The factory runs when the Image loads its picture; it opens a stream
                            // from the MediaFile and then disposes the MediaFile.
                            var stream = file.GetStream();
                            file.Dispose();
                            return stream;
                        });

                        image.AutomationId = "imgTakePicture";
                        image.Margin = 0;

                        Button btnDelete = new Button();
                        btnDelete.BorderRadius = 0;
                        btnDelete.BackgroundColor = Color.White;
                        btnDelete.HeightRequest = 22;
                        btnDelete.WidthRequest = 22;
                        btnDelete.Margin = -10;
                        btnDelete.Text = "X";
                        btnDelete.TextColor = Color.Red;
                        btnDelete.Padding = 20;
                        btnDelete.FontSize = 16;

                        AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                        absoluteLayout.IsClippedToBounds = true;

                        // Image Container
                        AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0f, 0.5f, 150, 100));
                        AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);

                        // background Remove Button Container
                        AbsoluteLayout.SetLayoutBounds(btnDelete, new Rectangle(1f, 0f, 20, 20));
                        AbsoluteLayout.SetLayoutFlags(btnDelete, AbsoluteLayoutFlags.PositionProportional);

                        btnDelete.Clicked += async (s, EventArgs) =>
                        {
                            var confirmDelete = await DisplayAlert("ต้องการลบรูปใช่หรือไม่", "", "ลบ", "ยกเลิก");
                            if (confirmDelete)
                            {
                                // Uses the thumbnail's index in stackPictLL minus one as the
                                // position in truckRegisterPicL.ImageList, the same offset rule as
                                // the other delete buttons.
                                truckRegisterPicL.ImageList.RemoveAt(stackPictLL.Children.IndexOf(stackLayoutImg) - 1);
                                stackPictLL.Children.Remove(stackLayoutImg);
                            }
                        };

                        // Add Image And Remove Button to Stack
                        absoluteLayout.Children.Add(image);
                        absoluteLayout.Children.Add(btnDelete);
                        stackLayoutImg.Children.Add(absoluteLayout);
                        stackLayoutImg.Margin = 2;

                        if (file != null)
                        {
                            using (var imageStream = file.GetStream())
                            using (var memoryStream = new MemoryStream())
                            {
                                imageStream.CopyTo(memoryStream);
                                ImageBytes = memoryStream.ToArray();
                            }

                            var imageBytes = ImageBytes;

                            // Created on the first left photo with empty coordinates, or earlier
                            // by the out-of-origin handler, so the confirm check can find it.
                            if (truckRegisterPicL == null)
                            {
                                truckRegisterPicL = new RegisterModel();
                                truckRegisterPicL.TruckCode = takePicturesVM.VehRegNo;
                                truckRegisterPicL.Latitude = "";
                                truckRegisterPicL.Longitude = "";
                                truckRegisterPicL.ImageList = new List<ImageDataModel>();
                            }

                            if (imageBytes != null)
                            {
                                // Every left photo is named shippingCode plus "-L.jpg" and goes in
                                // folder citizenId/shippingCode, the same folder the other two
                                // sets use.
                                truckRegisterPicL.ImageList.Add(
                                    new ImageDataModel
                                    {
                                        ImageData = Convert.ToBase64String(imageBytes),
                                        ImageName = shippingCode + "-L.jpg",
                                        ImageFolderPath = citizenId + "/" + shippingCode,
                                        ImageDescription = ""
                                    });
                            }
                        }

                        // The new thumbnail is added after the existing children of stackPictLL,
                        // so its index matches its list position plus one.
                        stackPictLL.Children.Add(stackLayoutImg);

                        FlexLayout.SetBasis(frameTakePicL, 8);
                        FlexLayout.SetBasis(stackLayoutImg, 2);
                    }

                    // Only this handler makes stkButtonConfirm visible, and it does so after any
                    // attempt with permissions granted, whether or not a photo was taken.
                    stkButtonConfirm.IsVisible = true;
                    btnConfirm.IsEnabled = true;
                }

            }
            catch (TaskCanceledException)
            {
                // Cancellation from the permission or camera calls leaves the page and the models
                // as they were before the tap.
                return;
            }
        }
    }
}

/*
 * Runs a check-in confirmation page for one shipping point and lets the driver attach a camera
 * photo. Tapping the picture area takes a photo, shows it as a thumbnail with a delete button, and
 * stores its path in chkStore. Confirming calls MobileCheckIn with the driver's citizen id and the
 * shipping code. It then copies the first returned register Id into chkStore and passes chkStore
 * to the image store service. Either outcome of that upload replaces the app's root page with
 * DriverHome.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using Plugin.Media;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmCheckin : ContentPage
    {
        /// <summary>
        /// Binding context of the page; btnConfirm reads UserInfo.DriverInfo.CitizenId and
        /// ShippingPoint.ShippingCode from it.
        /// </summary>
        private ConfirmCheckinViewModel confirmCheckinVM;
        /// <summary>
        /// Reassigned for every photo taken; each Clicked lambda captures its own layouts, so a
        /// delete removes only its own thumbnail row.
        /// </summary>
        Button btnDelete;

        #region property
        /// <summary>
        /// Gathers what imgStoreSvc.CheckIn sends: CheckinImage is set by the photo handler and Id
        /// by btnConfirm.
        /// </summary>
        RegisterModel chkStore;
        IImageStoreService imgStoreSvc;
        Image image;
        #endregion property
        public ConfirmCheckin(MstShippingPointModel shippingPointM)
        {
            InitializeComponent();
            // Created once per page, so a photo path set before confirming is still present when
            // btnConfirm runs.
            chkStore = new RegisterModel();

            imgStoreSvc = new ImageStoreService();

            confirmCheckinVM = new ConfirmCheckinViewModel();
            confirmCheckinVM.ShippingPoint = shippingPointM;
            BindingContext = confirmCheckinVM;
        }

        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            var model = new RegisterViewModel();
            var scaleNo = "";
            var weight = 0.0;
            ICheckInService registerService = new CheckInService();

            if (chkStore != null)
            {
                // Sends the "REGISTER" action with an empty scale number and a weight of 0.0.
                model = registerService.MobileCheckIn(confirmCheckinVM.UserInfo.DriverInfo.CitizenId, confirmCheckinVM.ShippingPoint.ShippingCode
                                                     , "REGISTER", scaleNo,  weight);

                if (model != null)
                {
                    // Takes the Id of the first register only; an empty Registers collection makes
                    // ToList()[0] throw.
                    var regId = model.Registers.ToList()[0].Id;
                    chkStore.Id = regId;
                    // The boolean result only chooses which alert is shown before leaving the
                    // page.
                    var result = await imgStoreSvc.CheckIn(chkStore);

                    if (result)
                    {
                        await DisplayAlert("  ", "ลงทะเบียนสำเร็จ", "ปิด");
                        // Setting MainPage discards the whole navigation stack, including this
                        // page.
                        Application.Current.MainPage = new NavigationPage(new DriverHome() );
                    }
                    else
                    {
                        await DisplayAlert("  ", "ลงทะเบียนไม่สำเร็จ", "ปิด");
                        Application.Current.MainPage = new NavigationPage(new DriverHome() );
                    }
                }
                else
                {
                    // When no model comes back, the user stays on this page and can confirm again.
                    await DisplayAlert("ไม่พบข้อมูล", "กรุณาลงทะเบียนใหม่", "ตกลง");
                }
            }
        }

        private async void stckPictureCheckOutOrigin_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Initialize has to finish before IsCameraAvailable is read.
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current != null)
                {
                    if (CrossMedia.Current.IsCameraAvailable == false)
                    {
                        await DisplayAlert("Alert", "Camera is not availble", "OK");
                        return;
                    }

                    // New layouts per photo, each appended to stackPict, so several thumbnails can
                    // show while CheckinImage keeps only the latest path.
                    AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                    StackLayout stackLayoutImg = new StackLayout();
                    // Full-size photo at compression quality 10, not saved to the device album.
                    var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        PhotoSize = Plugin.Media.Abstractions.PhotoSize.Full,
                        CompressionQuality = 10,
                        SaveToAlbum = false
                    });

                    if (file == null)
                    {
                        // A cancelled capture returns null and leaves the page and chkStore
                        // unchanged.
                        return;
                    }
                    else
                    {
                        btnDelete = new Button
                        {
                            WidthRequest = 50,
                            HeightRequest = 50,
                            Margin = new Thickness(-10, 0, 0, 0),
                            BorderWidth = 8,
                            CornerRadius = 8,
                            BackgroundColor = Color.WhiteSmoke,
                            Image = "delClose.png"
                        };

                        btnDelete.Clicked += async (s, EventArgs) =>
                        {
                            // On "ลบ" this removes this photo's row and clears CheckinImage, even
                            // when a later photo set that path.
                            var action = await DisplayAlert("ต้องการลบรูปใช่หรือไม่", "", "ลบ", "ยกเลิก");
                            if (action)
                            {
                                absoluteLayout.Children.Remove(stackLayoutImg);
                                chkStore.CheckinImage = null;
                            }
                        };

                        image = new Image
                        {
                            WidthRequest = 80,
                            HeightRequest = 80,
                            Aspect = Aspect.Fill,
                            Source = ImageSource.FromStream(() =>
                            {
                                // Opens the stream first, then disposes the media file object, and
                                // hands the stream to the image.
                                var stream = file.GetStream();
                                file.Dispose();
                                return stream;
                            })
                        };

                        stackLayoutImg = new StackLayout {
                            Padding = new Thickness(5, 5, 5, 5),
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = { image, btnDelete }
                        };
                        absoluteLayout.Children.Add(stackLayoutImg);
                        stackPict.Children.Add(absoluteLayout);

                        // The path is recorded only after the thumbnail has been added to the
                        // page.
                        chkStore.CheckinImage = file.Path;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only written to the debug output; the user gets no alert.
                Debug.WriteLine(ex.StackTrace);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            // Returning true marks the back press as handled, so the default back behaviour is
            // skipped and PopAsync, not awaited, does the navigation.
            return true;
        }

    }
}

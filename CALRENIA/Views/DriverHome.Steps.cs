/*
 * Drives the driver's home page through the delivery steps. OnAppearing reads whether the safety
 * check is done and reads the driver's delivery status, then shows and enables the step tiles for
 * that status. Tap handlers read the same status to open the loading, picture, scanning or
 * delivery confirmation page. The step methods post status changes and images through
 * ShipmentService and ImageStoreService, then reload by making a new NavigationPage with a fresh
 * DriverHome the main page. Result popups live on the separate popup stack and are popped after a
 * fixed delay.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace CALRENIA.Views
{
    public partial class DriverHome : ContentPage
    {

        /// <summary>
        /// Marks arrival at the customer. It closes the topmost popup first, then sets every
        /// delivery note of the shipment to CHECKIN.
        /// </summary>
        async void CheckinShipto(ShipmentModel shipment)
        {
            await PopupNavigation.Instance.PopAsync();

            ///Update Status ไปหาลูกค้า
            IShipmentService serviceShipment = new ShipmentService();
            await serviceShipment.UpdateStatus(shipment.ShipmentNo, "CHECKIN", shipment.DeliveryNotes);

            // A fresh view model is bound here, and its Resources supply the popup texts.
            driverHomeVM = new DriverHomeViewModel();
            BindingContext = driverHomeVM;

            await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Complete"], driverHomeVM.Resources["CheckinShipToComplete"], "ALERT"));
            
            // The popup stack is separate from page navigation, so the confirmation stays visible
            // over the new home page for three seconds before it is popped.
            Application.Current.MainPage = new NavigationPage(new DriverHome());
            await Task.Delay(3000);
            await PopupNavigation.Instance.PopAsync();

        }

        /// <summary>
        /// Takes the destination photo, uploads it and sets the shipment to UNLOADING. It returns
        /// early when the device has no usable camera or the driver closes the camera without a
        /// photo.
        /// </summary>
        async void TakePicture(ShipmentModel shipment)
        {
            #region Check Camera Available
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert(driverHomeVM.Resources["NoCamera"], driverHomeVM.Resources["MsgNoCamera"], driverHomeVM.Resources["OK"]);
                return;
            }
            #endregion

            // PhotoSize.MaxWidthHeight with MaxWidthHeight 400 scales the photo so its longer side
            // is at most 400 pixels; for example, 3000 x 4000 becomes 300 x 400. The using
            // declaration disposes the file when the method ends.
            using var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "MELROREN",
                Name = "picture.jpg",
                MaxWidthHeight = 400,
                ModalPresentationStyle = MediaPickerModalPresentationStyle.FullScreen,
                CustomPhotoSize = 22,
                PhotoSize = PhotoSize.MaxWidthHeight,
                CompressionQuality = 80,
                DefaultCamera = CameraDevice.Rear
            });


            // A null file means the driver closed the camera without taking a photo.
            if (file == null)
                return;

            using var stream = file.GetStream();

            // The stream is read as a FileStream to get the file name, whose extension, such as
            // .jpg, becomes ContentType.
            var fileStream = stream as System.IO.FileStream;

            ImageDataModel imageItem = new ImageDataModel();
            imageItem.ContentType = System.IO.Path.GetExtension(fileStream.Name);
            imageItem.ImageType = "DES";
            imageItem.FileName = "picture.jpg";
            imageItem.FileSize = stream.Length;

            // Copies the photo into ImageBytes in 16 KB chunks. A 40,000-byte photo is read as
            // 16,384, 16,384 and 7,232 bytes, and the next read of 0 ends the loop.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                imageItem.ImageBytes = ms.ToArray();
            }

            if (file != null)
            {

                await PopupNavigation.Instance.PushAsync(new WaitingIndicator());

                // The photo is appended to the page's imgStore list, after any images already in
                // it, and the whole store is sent as one.
                imgStore.ImageList.Add(imageItem);

                imgStore.ShipmentNo = shipment.ShipmentNo;
                // The location and shipping codes both come from the first delivery note.
                imgStore.LocationCode = shipment.DeliveryNotes.FirstOrDefault().ShipToCode;
                imgStore.ShippingCode = shipment.DeliveryNotes.FirstOrDefault().ShippingCode;

                IShipmentService shipmentService = new ShipmentService();
                // The status is set to UNLOADING before the image store is sent.
                await shipmentService.UpdateStatus(shipment.ShipmentNo, "UNLOADING", shipment.DeliveryNotes);

                IImageStoreService imageStoreService = new ImageStoreService();
                await imageStoreService.ConfirmDestination(imgStore);
                await PopupNavigation.Instance.PopAsync();
                
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Complete"], driverHomeVM.Resources["TakePictureComplete"], "ALERT"));

                // Replacing the main page reloads the home page. The confirmation popup is popped
                // one second later.
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await Task.Delay(1000);
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Opens the delivery confirmation for the shipment's first ship-to point, unless no
        /// location is known.
        /// </summary>
        async void UnloadedShipTo(ShipmentModel shipment)
        {

            IShipmentService shipmentService = new ShipmentService();

            // A latitude or longitude of -1 is taken as no location. The warning shows for one
            // second and nothing else happens.
            if (Settings.Latitude == -1 || Settings.Longitude == -1)
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPallet(@"ยังไม่เปิดใช้งานตำแหน่ง", "กรุณาเปิดใช้บริการระบุตำแหน่งของโทรศัพท์ และเปิดใช้งานใหม่อีกครั้ง", "ALERT"));
                await Task.Delay(1000);
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
             
                ShipmentModel Shipping = new ShipmentModel();
                string ShipmentNo = shipment.ShipmentNo;
                // ShipToCode and OrderId come from the first delivery note, so the shipment needs
                // at least one note.
                string ShipToCode = shipment.DeliveryNotes[0].ShipToCode;
                // The shipping code is taken from the user's CheckShipmentStatus, not from the
                // shipment passed in.
                string shippingCode = driverHomeVM.UserInfo.CheckShipmentStatus.ShippingCode;
                string orderType = "";
                // The order type comes from the first two characters of OrderId: OM12345 gives OM,
                // WI001 gives WorkIn. OrderId needs at least two characters, since Substring(0, 2)
                // throws on shorter text.
                if (shipment.DeliveryNotes[0].OrderId.Substring(0, 2) == "OM")
                {
                    orderType = "OM";
                }
                else
                {
                    orderType = "WorkIn";
                }
                // LoadShipment runs synchronously, and its result is handed to the confirmation
                // page.
                Shipping = shipmentService.LoadShipment(ShipmentNo, ShipToCode, orderType, shippingCode);

                // OptionDelivery COVID selects DeliveryConfirmGT; any other value, including null,
                // selects DeliveryConfirm.
                if (driverHomeVM.UserInfo.OptionDelivery == "COVID")
                {
                    await Navigation.PushAsync(new DeliveryConfirmGT(Shipping, orderType));
                }
                else
                {
                    await Navigation.PushAsync(new DeliveryConfirm(Shipping, orderType));
                }
                
                // The ship-to tap is re-enabled only on this path, after the confirmation page has
                // been pushed.
                OncilckShipTo.IsEnabled = true;
                
            }
        }

        /// <summary>
        /// Routes a tap on the origin tile by shipment status, after checking that a check-in
        /// picture exists for the registration id. The tile stays disabled until the chosen page is
        /// pushed or the warning has closed.
        /// </summary>
        async void Shippingpoint_Tapped(object sender, EventArgs e)
        {
            /// Disable Button
            OncilckShippingpoint.IsEnabled = false;

            int id = driverHomeVM.UserInfo.RegisterInfo.Id;
            
            CheckInService service = new CheckInService();

            //// เช็ครูปว่ายืนยันแล้วหรือยัง
            if (!service.GetIMGCheckin(id))
            {
                // Without a confirmed check-in picture, the driver is asked to take one, and the
                // warning closes after two seconds.
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources[""], driverHomeVM.Resources["PleaseTakePicture"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            else if (driverHomeVM.UserInfo.ShipmentData.ShipmentStatus == "WEIGHTIN")
            {
                // WEIGHTIN opens the loading page and LOADING opens the picture confirmation;
                // every other status falls to the scanning branch below.
                await Navigation.PushAsync(new LoadingPage(driverHomeVM.UserInfo.ShipmentData));
            }

            else if (driverHomeVM.UserInfo.ShipmentData.ShipmentStatus == "LOADING")
            {
                string license = driverHomeVM.TruckLicense;
                await Navigation.PushAsync(new PictureConfirm(id, license));
            }


            else
            {
                #region Variable
                // sclaleNo is a field of the page, so this shipment's scale number stays set after
                // the tap.
                sclaleNo = driverHomeVM.UserInfo.ShipmentData.ScaleNo;
                string shipmentNo = driverHomeVM.UserInfo.ShipmentData.ShipmentNo;
                string shippingCode = driverHomeVM.UserInfo.ShipmentData.ShippingCode;
                string driverName = driverHomeVM.UserInfo.DriverInfo.DriverName;
                // jobSatus is the view model's DeliveryStatus, which OnAppearing copied from the
                // driver info.
                string jobSatus = driverHomeVM.DeliveryStatus;
                string truckLicense = driverHomeVM.TruckLicense;
                string dockingNo = driverHomeVM.UserInfo.ShipmentData.DockingNo;
                List<DeliveryNoteModel> dnList = driverHomeVM.UserInfo.ShipmentData.DeliveryNotes;
                #endregion

                #region Condition
                // At LOADED, the scanning page opens only once loading pictures exist for the
                // shipping code and shipment. Until then the picture confirmation opens, matching
                // the OriginLoading tile that OnAppearing shows in that case.
                if (driverHomeVM.UserInfo.ShipmentData.ShipmentStatus == "LOADED")
                {
                    #region CheckUploadPictureLoading

                    //Check Picture Loading has or not.
                    if (!new ImageStoreService().GetIMGLoading(shippingCode, shipmentNo))
                    {

                        await Navigation.PushAsync(new PictureConfirm(id, truckLicense));
                    }

                    else
                    {
                        await Navigation.PushAsync(new ScanningPage(shipmentNo, sclaleNo, shippingCode, dnList, driverName, jobSatus, truckLicense, dockingNo));
                    }                    

                    #endregion
                }
                else
                {
                    // Any other status, such as ASSIGNED, goes straight to scanning.
                    await Navigation.PushAsync(new ScanningPage(shipmentNo, sclaleNo, shippingCode, dnList, driverName, jobSatus, truckLicense, dockingNo));

                }

                #endregion
            }

            OncilckShippingpoint.IsEnabled = true;
        }

        /// <summary>
        /// Shows the waiting indicator while the Safety page is pushed with false as its option,
        /// and pops it once the push completes.
        /// </summary>
        async void btnSafety_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new WaitingIndicator());
            bool option = false;
            await Navigation.PushAsync(new Safety(option));
            await PopupNavigation.Instance.PopAsync();
        }


        /// <summary>
        /// Runs each time the page appears. It reads the safety check result and sets the job
        /// status labels. It then chooses the step tiles for the delivery status, and finally swaps
        /// the origin tile for its loading or dock variant.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            CultureInfo myCI = new CultureInfo("en-US");
            ///Check Survey
            SafetyCheckedModel model = new SafetyCheckedModel();
            // The safety check is fetched by citizen id. CheckedSafety true shows the main menu
            // and status; any other value shows the safety menu instead.
            ICheckInService Service = new CheckInService();
            model = Service.getDataCheckSafety(driverHomeVM.UserInfo.DriverInfo.CitizenId);

            if (model.CheckedSafety == true)
            {
                #region Hide Menu
                ///menu
                gridMainMenu.IsVisible = true;
                stackStatus.IsVisible = true;
                #endregion

            }
            else
            {
                #region Hide Menu
                ///menu
                gridMenuSafety.IsVisible = true;

                stackImgSafetyBoy.IsVisible = true;
                stacktemp.IsVisible = true;
                #endregion
            }

            // The labels default to the view model's JobStatus and JobNumber, or to a fixed text
            // and - when the driver has no delivery status. The checks below override them with
            // resource texts for AVAILABLE, REGISTERED, CHECKIN and COMPLETED.
            driverHomeVM.DeliveryStatus = driverHomeVM.UserInfo.DriverInfo.DeliveryStatus;
            lblJobstatus.Text = driverHomeVM.UserInfo.DriverInfo.DeliveryStatus == null ? "ยังไม่จองคิว" : driverHomeVM.JobStatus;
            lblJobNumber.Text = driverHomeVM.UserInfo.DriverInfo.DeliveryStatus == null ? "-" : driverHomeVM.JobNumber;

            if (driverHomeVM.DeliveryStatus == "AVAILABLE")
            {
                lblJobstatus.Text = driverHomeVM.Resources["AVAILABLE"];
                lblJobNumber.Text = "-";
            }


            if (driverHomeVM.DeliveryStatus == "REGISTERED")
            {
                lblJobstatus.Text = driverHomeVM.Resources["REGISTERED"];
                lblJobNumber.Text = "-";
            }

            if (driverHomeVM.DeliveryStatus == "CHECKIN")
            {
                // CHECKIN keeps its job number and reads the CHECKINs key.
                lblJobstatus.Text = driverHomeVM.Resources["CHECKINs"];
            }

            if (driverHomeVM.DeliveryStatus == "COMPLETED")
            {
                lblJobstatus.Text = driverHomeVM.Resources["COMPLETED"];
                lblJobNumber.Text = "-";
            }

            // Each status shows the tile for the current step in its Color variant. For example,
            // CheckinColor for AVAILABLE, TakePictureColor for REGISTERED and ASSIGNED,
            // OriginColor for ASSIGNED through INVOICE, and DestinationColor for INTRANSIT through
            // UNLOADING. Statuses not listed, such as null, change no tile, and the switch never
            // hides a tile.
            switch (driverHomeVM.DeliveryStatus)
            {
                #region Ready-Status
                case "AVAILABLE":
                    CheckinColor.IsVisible = true;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;
                case "REGISTERED":
                    TakePictureColor.IsVisible = true;
                    OncilckCheckin.IsEnabled = true;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;




                // The PALLET and RETURN stages show every tile in its plain form, with the
                // check-in, origin and ship-to taps disabled.
                case "PALLET":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;
                case "WEIGHTINPALLET":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;

                    break;
                case "UNLOADINGPALLET":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;

                case "RETURN":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;
                case "WEIGHTINRETURN":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;
                case "UNLOADINGRETURN":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProduct.IsVisible = true;
                    break;


                // ASSIGNED is the only status here that enables the origin tap, labelled for the
                // weigh-in scan.
                case "ASSIGNED":
                    TakePictureColor.IsVisible = true;
                    OncilckCheckin.IsEnabled = true;
                    lblOriginColor.Text = driverHomeVM.Resources["SCANWEIGHTIN"];
                    OriginColor.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = true;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "WEIGHTIN":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    OriginColor.IsVisible = true;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "LOADING":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    OriginColor.IsVisible = true;
                    // LOADING also enables the load-check tap.
                    OncilckLoadCheck.IsEnabled = true;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "LOADED":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    // LOADED relabels the origin tile for the weigh-out scan.
                    lblOriginColor.Text = driverHomeVM.Resources["SCANWEIGHTOUT"];
                    OriginColor.IsVisible = true;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "INVOICE":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    OriginColor.IsVisible = true;
                    Destination.IsVisible = true;
                    OncilckShipTo.IsEnabled = false;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "INTRANSIT":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    DestinationColor.IsVisible = true;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "CHECKIN":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    // CHECKIN and UNLOADING relabel the destination tile for the next action.
                    lblDestinationColor.Text = driverHomeVM.Resources["TAKEPICCHECKIN"];
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    DestinationColor.IsVisible = true;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "UNLOADING":
                    Checkin.IsVisible = true;
                    OncilckCheckin.IsEnabled = false;
                    lblDestinationColor.Text = driverHomeVM.Resources["UNLOADPRODUCT"];
                    Origin.IsVisible = true;
                    OncilckShippingpoint.IsEnabled = false;
                    DestinationColor.IsVisible = true;
                    DetailProductColor.IsVisible = true;
                    OncilckDetailProduct.IsEnabled = true;
                    break;
                case "COMPLETED":
                    // COMPLETED shows the check-in tile and the plain step tiles only while the
                    // shipment still lists delivery notes.
                    if (driverHomeVM.UserInfo.ShipmentData.DeliveryNotes.Count > 0)
                    {
                        CheckinColor.IsVisible = true;
                        Origin.IsVisible = true;
                        OncilckShippingpoint.IsEnabled = false;
                        Destination.IsVisible = true;
                        OncilckShipTo.IsEnabled = false;
                        this.DetailProduct.IsVisible = true;
                    }
                    break;
                    #endregion
            }

            #region Picture Loading
            // This runs after the switch, so it overrides the OriginColor set there. LOADING
            // always shows OriginLoading, LOADED shows it only while loading pictures are missing,
            // and WEIGHTIN shows OriginLoadDock.
            if (driverHomeVM.DeliveryStatus == "LOADING" || driverHomeVM.DeliveryStatus == "LOADED")
            {

                if (driverHomeVM.DeliveryStatus == "LOADED")
                {
                    //Check Picture Loading has or not.
                    if (new ImageStoreService().GetIMGLoading(driverHomeVM.UserInfo.ShipmentData.ShippingCode, driverHomeVM.UserInfo.ShipmentData.ShipmentNo))
                    {
                        OriginColor.IsVisible = true;
                    }
                    else
                    {
                        OriginColor.IsVisible = false;
                        OriginLoading.IsVisible = true;
                    }
                }
                else
                {
                    OriginColor.IsVisible = false;
                    OriginLoading.IsVisible = true;
                }

            }
            else if (driverHomeVM.DeliveryStatus == "WEIGHTIN")
            {
                OriginColor.IsVisible = false;
                OriginLoadDock.IsVisible = true;
            }
            #endregion
        }

        /// <summary>
        /// Passes the user's login name, password, truck licence and driver code to the Abnormality
        /// page.
        /// </summary>
        async void Abnormality_Tapped(object sender, EventArgs e)
        {
            string userName = driverHomeVM.UserInfo.UserName;
            string password = driverHomeVM.UserInfo.Password;
            string truckLicense = driverHomeVM.UserInfo.DriverInfo.TruckLicense;
            string driverCode = driverHomeVM.UserInfo.DriverInfo.DriverCode;

            await Navigation.PushAsync(new Abnormality(userName, password, truckLicense, driverCode));


        }

        /// <summary>
        /// Computes great-circle distance by the haversine formula on a sphere of radius 6371 km.
        /// For example, (0, 0) to (0, 1) gives dLon 0.017453 rad, a about 0.00007615 and c about
        /// 0.017453, so about 111.19 km.
        /// </summary>
        public double GetDistanceInKM(double lat1, double lon1, double lat2, double lon2)
        {
            int R = 6371; //Radius of Earth 

            double dLat = DegreeToRadian(lat2 - lat1);
            double dLon = DegreeToRadian(lon2 - lon1);

            // Only the latitudes are converted here; the differences above were converted already.
            lat1 = DegreeToRadian(lat1);
            lat2 = DegreeToRadian(lat2);

            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Sin(dLon / 2) * Math.Sin(dLon / 2) * Math.Cos(lat1) * Math.Cos(lat2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            return R * c; // Distance in KM
        }

        private double DegreeToRadian(double angle)
        {
            return angle * Math.PI / 180.0;
        }

        /// <summary>
        /// Always returns true, so the system back action is consumed and the app closes only when
        /// the driver confirms in the popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // The override has to return at once, so the popup and its answer are handled
                // later on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PopupNavigation.Instance.PushAsync(new CALRENIA.Views.Popups.QuestionPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["ApplicationClose"], "Shutdown.png"));

                    // Subscribed after the popup is pushed. The handler unsubscribes after the
                    // first answer, so each back press waits for one reply.
                    MessagingCenter.Subscribe<Popups.QuestionPopup, bool>(Application.Current as App, "IsConfirm",
                        (sender, arg) =>
                        {
                            if (arg == true)
                            {
                                DependencyService.Get<Crosses.IBuildVersion>().CloseApplication();
                            }
                            MessagingCenter.Unsubscribe<Popups.QuestionPopup, bool>(Application.Current as App, "IsConfirm");
                        });
                });
            }
            catch (Exception)
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Reloads the home page by making a fresh DriverHome the main page under the waiting
        /// indicator. The icon is disabled meanwhile.
        /// </summary>
        async void imgHome_Tapped(object sender, EventArgs e)
        {
            // Disable
            imgHome.IsEnabled = false;

            await PopupNavigation.Instance.PushAsync(new WaitingIndicator());

            Application.Current.MainPage = new NavigationPage(new DriverHome());

            await PopupNavigation.Instance.PopAsync();

            // Enable
            imgHome.IsEnabled = true;


        }
        /// <summary>
        /// Opens the delivery point selection for the current shipment. If there is no shipment or
        /// its status is COMPLETE, a NoItemsToDelivery warning shows for 1.5 seconds instead.
        /// </summary>
        async void imgShip_Tapped(object sender, EventArgs e)
        {
            // Disable
            imgShipTo.IsEnabled = false;

            ShipmentModel shipment = new ShipmentModel();

            if (driverHomeVM.UserInfo.ShipmentData != null)
            {
                shipment = driverHomeVM.UserInfo.ShipmentData;

                if (shipment.ShipmentStatus != "COMPLETE")
                {
                    List<ShipmentModel> shipmentList = new List<ShipmentModel>();
                    shipmentList.Add(shipment);

                    // The popup takes a list, so the single shipment is wrapped in one.
                    await PopupNavigation.Instance.PushAsync(new SelectPointPopup(shipmentList));
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["NoItemsToDelivery"], "ALERT"));
                    await Task.Delay(1500);
                    await PopupNavigation.Instance.PopAsync();

                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["NoItemsToDelivery"], "ALERT"));
                await Task.Delay(1500);
                await PopupNavigation.Instance.PopAsync();
            }

            // Enable
            imgShipTo.IsEnabled = true;
        }
        /// <summary>
        /// The profile icon stays disabled until the profile page has been pushed.
        /// </summary>
        async void barUserProfile_Tapped(object sender, EventArgs e)
        {
            // Disable
            imgProfileUser.IsEnabled = false;

            await Navigation.PushAsync(new DriverProfile());

            // Enable
            imgProfileUser.IsEnabled = true;
        }

    }
}

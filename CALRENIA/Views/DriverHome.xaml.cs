/*
 * Runs the driver's home page: it binds a DriverHomeViewModel, shows the driver's profile picture,
 * sizes the menu grids, and handles the safety, check-in, delivery-note and delivery-confirmation
 * taps. Check-in and delivery confirmation first make sure location permission is granted.
 * Check-in reads the last known position and compares the value GetDistanceInKM returns against
 * Settings.CheckInDistance to decide whether the driver may continue. Delivery confirmation works
 * on a copy of the shipment, keeps the delivery notes that have a given status, and routes them to
 * a photo, unload or point-selection flow. driverHomeVM supplies the user data and the localized
 * alert texts to every handler.
 */
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.IO;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverHome : ContentPage
    {
        ImageStoreModel imgStore;
        /// <summary>
        /// Binding context of the page and the source of UserInfo, JobNumber and the Resources text
        /// lookup used by every handler.
        /// </summary>
        DriverHomeViewModel driverHomeVM;
        List<DeliveryNoteModel> deliveryNotes = new List<DeliveryNoteModel>();
        string sclaleNo = string.Empty;
        /// <summary>
        /// Overwritten by checkin_Tapped with the matched or nearest shipping point, which is then
        /// passed to the CheckIn page.
        /// </summary>
        MstShippingPointModel shippingPoint;
        /// <summary>
        /// Builds the view model and models, binds the page, picks the profile image source, and
        /// shows the check-in picture marker when the service reports one.
        /// </summary>
        public DriverHome()
        {
            InitializeComponent();
            var shipmentSvc = new ShipmentService();
            var checkinSvc = new CheckInService();
            driverHomeVM = new DriverHomeViewModel();
            shippingPoint = new MstShippingPointModel();
            imgStore = new ImageStoreModel();

            HtmlWebViewSource srcHtml = new HtmlWebViewSource();
            srcHtml.Html = $@"<html><head>
                <style>
                    * {{ margin: 0; padding: 0; }}
                    .center-fit {{ max-width: 100%; max-height: 100vh; margin: auto; }}
                </style>
            </head><body>
            <div style=""display: grid;height: 100%;"">
              <img class=""center-fit"" src=""https://media.example/api/img/banner.gif"" />
            </div>
                                            </body></html>";

            // The binding context is set before the image choice below, which reads UserInfo
            // through the same view model instance.
            this.BindingContext = driverHomeVM;
            // A null picture and a zero-length picture both fall back to the bundled
            // ProfileMan.png image, so only a non-empty byte array is decoded.
            if (driverHomeVM.UserInfo.Picture != null)
            {
                if (driverHomeVM.UserInfo.Picture.Length == 0)
                {
                    imgProfile.Source = "ProfileMan.png";
                }
                else
                {
                    // The factory returns a new MemoryStream over the picture bytes on each call,
                    // so the image can be read again.
                    imgProfile.Source = ImageSource.FromStream(() => { return new System.IO.MemoryStream(driverHomeVM.UserInfo.Picture); });
                }
            }
            else
            {
                imgProfile.Source = "ProfileMan.png";
            }
            var reg_id = driverHomeVM.UserInfo.RegisterInfo.Id;
            // GetIMGCheckin is evaluated before the Id test, so the service is called even when
            // the registration Id is 0, but HavePicture is shown only for a non-zero Id.
            if (checkinSvc.GetIMGCheckin(reg_id) && reg_id != 0)
            {
                HavePicture.IsVisible = true;
            }
        }

        /// <summary>
        /// Scales the grids to each new page size. For example, a height of 800 gives the main menu
        /// 800 / 100 * 55 = 440 and the status bar 72.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            gridMainMenu.WidthRequest = width;
            gridMainMenu.HeightRequest = (height / 100) * 55;
            gridDeliveryStatus.WidthRequest = width;
            gridDeliveryStatus.HeightRequest = (height / 100) * 9;
        }

        async void imgSafetyBoy_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Safety(false));
        }
        /// <summary>
        /// Check-in entry point. The button is disabled at once so repeated taps cannot start a
        /// second run while awaits are pending. Each path turns it back on.
        /// </summary>
        async void checkin_Tapped(object sender, EventArgs e)
        {
            OncilckCheckin.IsEnabled = false;
            ICheckInService checkinSvc = new CheckInService();
            IShipmentService shipmentSvc = new ShipmentService();
            var shippingPoints = new List<MstShippingPointModel>();

            // The full list of shipping points is loaded before the permission check and is used
            // by both status branches below.
            shippingPoints = checkinSvc.GetShippingPoint();

            // If location permission is not granted it is requested once. A refusal shows a
            // warning for two seconds, turns the button back on and ends the handler.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
                var res = results[Permission.Location];

                if (res != PermissionStatus.Granted)
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["LocationService"], "ALERT"));
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync();

                    OncilckCheckin.IsEnabled = true;
                    return;
                }
            }
            // GetLastKnownLocationAsync returns a cached position and can give null, which each
            // branch checks before using coordinates.
            var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();

            var driverStatus = driverHomeVM.UserInfo.DriverInfo.DeliveryStatus;

            // Drivers in REGISTERED or ASSIGNED status may only check in at the shipping point
            // whose code matches their registration.
            if (driverStatus == "REGISTERED" || driverStatus == "ASSIGNED")
            {
                var driverId = driverHomeVM.UserInfo.RegisterInfo.Id;
                var shippingCode = driverHomeVM.UserInfo.RegisterInfo.ShippingCode;
                var citizenId = driverHomeVM.UserInfo.RegisterInfo.CitizenId;

                shippingPoint = shippingPoints.Where(shp => shp.ShippingCode == shippingCode).FirstOrDefault();

                //check location
                location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();

                //Check location
                if (location != null)
                {
                    // The null test comes first, so an unmatched code shows the alert without
                    // calling GetDistanceInKM. A matched point farther than CheckInDistance shows
                    // the same alert.
                    if (shippingPoint == null || GetDistanceInKM(location.Latitude, location.Longitude, shippingPoint.Latitude, shippingPoint.Longitude) > Settings.CheckInDistance)
                    {
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources[""], driverHomeVM.Resources["LocationErrTitle"], "ALERT"));
                        await Task.Delay(2000);
                        await PopupNavigation.Instance.PopAsync();
                    }
                    else
                    {
                        // Inside the allowed distance the flow moves on to TakePictures with the
                        // shipping code, citizen id and registration id.
                        await Navigation.PushAsync(new TakePictures(shippingCode, citizenId, driverId));
                    }
                }
                else
                {
                    // Without a position the user is asked to open the location settings.
                    // Exceptions from the dialog or the platform service are caught, and the
                    // button is turned on again either way.
                    try
                    {
                        var csettings = await DisplayAlert(driverHomeVM.Resources["NotLocation"], driverHomeVM.Resources["PleaseOpenLocation"], driverHomeVM.Resources["OK"], driverHomeVM.Resources["Cancel"]);
                        if (csettings)
                        {
                            DependencyService.Get<ILocSettings>().OpenSettings();
                            OncilckCheckin.IsEnabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    OncilckCheckin.IsEnabled = true;
                }
                OncilckCheckin.IsEnabled = true;
            }
            else
            {
                // For every other status, a driver model is built from the driver info and the
                // carrier records for the driver's carrier code are loaded.
                var carrierLoadSelect = new MstCarrierModel();
                var carrierLoad = new List<MstCarrierModel>();
                var DriverCheckin = new MstDriverModel();
                DriverCheckin.CitizenId = driverHomeVM.UserInfo.DriverInfo.CitizenId;
                DriverCheckin.TruckTypeCode = driverHomeVM.UserInfo.DriverInfo.TruckTypeCode;
                DriverCheckin.TruckLicense = driverHomeVM.UserInfo.DriverInfo.TruckLicense;
                DriverCheckin.CarrierCode = driverHomeVM.UserInfo.DriverInfo.CarrierCode;
                var nearCheckInPoint = false;
                var IsSelectShipping = false;
                carrierLoad = shipmentSvc.GetCarrierByKey(DriverCheckin.CarrierCode);
                double distance = 0.0;
                // Starts the minimum search at a very large value so the first real distance
                // replaces it. If carrierLoad is empty, carrierLoadSelect stays the blank model
                // created above.
                double checklocaMin = 10000000000;
                location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    // Linear search for the nearest carrier record. Because the comparison is
                    // strict, ties keep the earlier entry. For example, distances 3, 1, 1 select
                    // index 1.
                    for (int i = 0; i < carrierLoad.Count(); i++)
                    {
                        distance = GetDistanceInKM(location.Latitude, location.Longitude, carrierLoad[i].Latitude, carrierLoad[i].Longitude);
                        if (checklocaMin > distance)
                        {
                            checklocaMin = distance;
                            carrierLoadSelect = carrierLoad[i];
                        }
                    }
                    location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                    var latCarrier = carrierLoadSelect.Latitude;
                    var lonCarrier = carrierLoadSelect.Longitude;
                    location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                    // If the nearest carrier is beyond CheckInDistance, the nearest shipping point
                    // of all points is searched instead, and IsSelectShipping records that
                    // fallback.
                    if (GetDistanceInKM(location.Latitude, location.Longitude, latCarrier, lonCarrier) > Settings.CheckInDistance)
                    {
                        IsSelectShipping = true;
                        double shipMint = 0.0;
                        double checkflagMint = 10000000000;
                        for (int i = 0; i < shippingPoints.Count(); i++)
                        {
                            shipMint = GetDistanceInKM(location.Latitude, location.Longitude, shippingPoints[i].Latitude, shippingPoints[i].Longitude);
                            if (checkflagMint > shipMint)
                            {
                                checkflagMint = shipMint;
                                shippingPoint = shippingPoints[i];
                            }
                        }
                        // After the fallback, check-in is allowed only when that nearest shipping
                        // point is itself within CheckInDistance.
                        if (GetDistanceInKM(location.Latitude, location.Longitude, shippingPoint.Latitude, shippingPoint.Longitude) > Settings.CheckInDistance)
                        {
                            nearCheckInPoint = false;
                        }
                        else
                        {
                            nearCheckInPoint = true;
                        }
                    }
                    else
                    {
                        // The nearest carrier is within range, so check-in is allowed directly.
                        nearCheckInPoint = true;
                    }
                    if (nearCheckInPoint)
                    {
                        // When the carrier was close, the shipping point is looked up by the
                        // carrier's ShippingCode. This lookup can give null, which leads to the
                        // LocationErrMassage alert.
                        if (!IsSelectShipping)
                        {
                            shippingPoint = shippingPoints.Where(sp => sp.ShippingCode == carrierLoadSelect.ShippingCode).FirstOrDefault();
                        }

                        if (shippingPoint != null)
                        {
                            // A carrier record must pair the chosen point's ShippingCode with the
                            // driver's CarrierCode before the CheckIn page opens. Otherwise
                            // LocationNotRegister is shown.
                            if (carrierLoad.Where(cr => cr.ShippingCode == shippingPoint.ShippingCode && cr.CarrierCode == driverHomeVM.UserInfo.DriverInfo.CarrierCode).Any())
                            {
                                await Navigation.PushAsync(new CheckIn(shippingPoint, DriverCheckin));
                            }
                            else
                            {
                                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources[""], driverHomeVM.Resources["LocationNotRegister"], "ALERT"));
                                await Task.Delay(2000);
                                await PopupNavigation.Instance.PopAsync();
                            }
                        }
                        else
                        {
                            await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["LocationErrTitle"], driverHomeVM.Resources["LocationErrMassage"], "ALERT"));
                            await Task.Delay(2000);
                            await PopupNavigation.Instance.PopAsync();
                        }
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources[""], driverHomeVM.Resources["LocationErrTitle"], "ALERT"));
                        await Task.Delay(2000);
                        await PopupNavigation.Instance.PopAsync();
                    }
                    // Every result of the position branch ends here with the button enabled.
                    OncilckCheckin.IsEnabled = true;
                }
                else
                {
                    try
                    {
                        var csettings = await DisplayAlert(driverHomeVM.Resources["NotLocation"], driverHomeVM.Resources["PleaseOpenLocation"], driverHomeVM.Resources["OK"], driverHomeVM.Resources["Cancel"]);
                        if (csettings)
                        {
                            DependencyService.Get<ILocSettings>().OpenSettings();
                            OncilckCheckin.IsEnabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    OncilckCheckin.IsEnabled = true;
                }
            }

            OncilckCheckin.IsEnabled = true;
        }

        /// <summary>
        /// Opens the delivery note page for the shipment held in UserInfo. The button stays
        /// disabled until the push completes.
        /// </summary>
        async void DetailProduct_Tapped(object sender, EventArgs e)
        {
            OncilckDetailProduct.IsEnabled = false;
            var driverStatus = driverHomeVM.UserInfo.DriverInfo.DeliveryStatus;
            var shipData = new ShipmentModel();
            var shipmentSvc = new ShipmentService();
            shipData = driverHomeVM.UserInfo.ShipmentData;
            await Navigation.PushAsync(new DeliveryNote(shipData));
            OncilckDetailProduct.IsEnabled = true;
        }

        /// <summary>
        /// Delivery confirmation. It works out which delivery notes are ready for the destination
        /// step and opens the matching flow.
        /// </summary>
        async void Deliveryconfirm_Tapped(object sender, EventArgs e)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
                var res = results[Permission.Location];

                if (res != PermissionStatus.Granted)
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["LocationService"], "ALERT"));
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync();
                    // OncilckShipTo is enabled on this early return even though it is only
                    // disabled further below.
                    OncilckShipTo.IsEnabled = true;
                    return;
                }
            }
            OncilckShipTo.IsEnabled = false;
            var shipData = new ShipmentModel();
            var shipmentSvc = new ShipmentService();
            var shipNo = driverHomeVM.UserInfo.ShipmentData.ShipmentNo;
            var shipTo = driverHomeVM.UserInfo.ShipmentData.ShipTo;

            // The JSON round trip gives a separate ShipmentModel, so replacing its DeliveryNotes
            // below leaves UserInfo.ShipmentData unchanged.
            shipData = Newtonsoft.Json.JsonConvert.DeserializeObject<ShipmentModel>(Newtonsoft.Json.JsonConvert.SerializeObject(driverHomeVM.UserInfo.ShipmentData));
            // Only the shipment whose number equals the view model's JobNumber is handled. Any
            // other shipment shows NoItemsToDelivery.
            if (shipData.ShipmentNo == driverHomeVM.JobNumber)
            {
                //Check loading completed !!
                var dnLoad = shipData.DeliveryNotes.Where(dn => dn.DeliveryStatus == null || dn.DeliveryStatus == "LOADING").ToList();

                if (dnLoad.Count == 0)
                {
                    //Check intransit & checkin task
                    var dnTasks = shipData.DeliveryNotes.Where(dn => dn.DeliveryStatus == "INTRANSIT" || dn.DeliveryStatus == "CHECKIN" || dn.DeliveryStatus == "UNLOADING" || dn.DeliveryStatus == "SELECTED").ToList();
                    // If no note is INTRANSIT, CHECKIN, UNLOADING or SELECTED, there is nothing to
                    // deliver, and the same warning is shown for one second.
                    if (dnTasks.Count == 0)
                    {
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["LoadingUnCompleted"], "ALERT"));
                        await Task.Delay(1000);
                        await PopupNavigation.Instance.PopAsync();
                        OncilckShipTo.IsEnabled = true;
                        return;
                    }

                    // Notes are routed in priority order: CHECKIN first, then UNLOADING or
                    // SELECTED, and only INTRANSIT otherwise. For example, notes INTRANSIT,
                    // CHECKIN and SELECTED send just the CHECKIN note to TakePictureDestination.
                    var dnTasksInTransitAndCheckIn = shipData.DeliveryNotes.Where(dn => dn.DeliveryStatus == "CHECKIN").ToList();
                    var dnTasksSelect = shipData.DeliveryNotes.Where(dn => dn.DeliveryStatus == "UNLOADING" || dn.DeliveryStatus == "SELECTED").ToList();
                    if (dnTasksInTransitAndCheckIn.Count() > 0)
                    {
                        shipData.DeliveryNotes = dnTasksInTransitAndCheckIn;
                        await Navigation.PushAsync(new TakePictureDestination(shipData));
                        OncilckShipTo.IsEnabled = true;
                    }
                    else if (dnTasksSelect.Count() > 0)
                    {
                        // The copy is narrowed to the UNLOADING and SELECTED notes before it is
                        // handed to UnloadedShipTo.
                        shipData.DeliveryNotes = dnTasksSelect;
                        UnloadedShipTo(shipData);
                        OncilckShipTo.IsEnabled = true;
                    }
                    else
                    {
                        // Only INTRANSIT notes remain here, so the driver picks the destination
                        // point in SelectPointPopup with the "DES" argument.
                        shipData.DeliveryNotes = dnTasks;
                        await PopupNavigation.Instance.PushAsync(new SelectPointPopup(shipData, "DES"));

                        // The subscription is on the App instance under "SelectedPoint". The
                        // callback routes by the first returned note's status, INTRANSIT to
                        // CheckinShipto and anything else to UnloadedShipTo, then unsubscribes so
                        // only one selection is handled.
                        MessagingCenter.Subscribe<SelectPointPopup, ShipmentModel>((App)Application.Current, "SelectedPoint", async (senderPopup, arg) =>
                        {
                            if (arg.DeliveryNotes.FirstOrDefault().DeliveryStatus == "INTRANSIT")
                                CheckinShipto(arg);
                            else
                                UnloadedShipTo(arg);

                            MessagingCenter.Unsubscribe<SelectPointPopup, ShipmentModel>((App)Application.Current, "SelectedPoint");
                        });
                        // The button is turned on once the popup is shown, not after a point is
                        // chosen.
                        OncilckShipTo.IsEnabled = true;
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["LoadingUnCompleted"], "ALERT"));
                    await Task.Delay(1000);
                    await PopupNavigation.Instance.PopAsync();
                    OncilckShipTo.IsEnabled = true;
                }
            }
            else
            {
                // Reached when the current shipment is not the view model's job, and it shows
                // NoItemsToDelivery for one second.
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverHomeVM.Resources["Warning"], driverHomeVM.Resources["NoItemsToDelivery"], "ALERT"));
                await Task.Delay(1000);
                await PopupNavigation.Instance.PopAsync();
                OncilckShipTo.IsEnabled = true;
            }
        }
    }
}

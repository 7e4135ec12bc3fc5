/*
 * Runs a truck safety checklist page where the driver ticks items, photographs items that need a
 * photo, and confirms the result. The constructor builds a fresh view model and sets every item's
 * checked flag from its argument. Select-all rebuilds the page with that flag flipped.
 * TakePicture_Tapped stores photo bytes in the shared saveCheckList, tagged with the tapped
 * frame's AutomationId. btnConfirm_Clicked then reads those photos to enforce photo rules, saves
 * through the safety service, and on success stores the check date and replaces the main page.
 */
using CALRENIA.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMS.Dto;
using TMS.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Safety : ContentPage
    {
        SafetyViewModel safetyVM;
        /// <summary>
        /// Shared by both handlers. Photos added by TakePicture_Tapped stay here across confirm
        /// attempts, while CheckedResults is recreated on every confirm.
        /// </summary>
        SafetyCheckedModel saveCheckList = new SafetyCheckedModel();
        SafetyModel checkList;
        Image image;
        ImageDataModel imageItem;
        string safetyId = "";
        string ShipmentNo;
        string brandId;
        /// <summary>
        /// Select-all state. It is flipped on each confirmed select-all and passed to the
        /// replacement page.
        /// </summary>
        bool isChecked = false;
        bool isSelect = false;
        ISafetyService safetySvc;

        public Safety(bool IsSelect)
        {
            InitializeComponent();
            safetyVM = new SafetyViewModel();
            isChecked = IsSelect;
            imageAllChecked.IsVisible = isChecked;
            imageUnCheck.IsVisible = !isChecked;

            // With an empty checklist the flag falls back to false, so the next confirmed
            // select-all toggles it to true.
            if (safetyVM.CheckList.Count() > 0)
            {
                foreach (var item in safetyVM.CheckList)
                {
                    item.IsChecked = isChecked;
                }
            }
            else
            {
                isChecked = false;
            }

            this.BindingContext = safetyVM;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Turns each character into one ISO-8859-1 byte, then Base64-encodes the bytes. For
        /// example, "é" becomes byte 0xE9 and then "6Q==".
        /// </summary>
        public static string encodeUri(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            var isNoPicture = false;
            var isMajorFalse = false;
            safetySvc = new SafetyService();
            saveCheckList.CheckedResults = new List<SafetyModel>();

            await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertMessage(safetyVM.Resources["ConfirmAcceptShipment"], "", "", "CONFIRM"), true);
            // Subscribed after the popup is shown. The handler unsubscribes first, so one answer
            // triggers exactly one run.
            MessagingCenter.Subscribe<Views.Popups.AlertMessage, bool>((App)Application.Current, "IsConfirm", (senderX, arg) =>
            {
                MessagingCenter.Unsubscribe<Views.Popups.AlertMessage, bool>((App)Application.Current, "IsConfirm");
                if (arg == true)
                {
                    btnConfirm.IsEnabled = false;
                    // Items are checked in list order and the run stops at the first failing item.
                    // An unchecked major item is reported before a missing photo on the same item.
                    foreach (var item in safetyVM.CheckList)
                    {
                        checkList = new SafetyModel();
                        string warningDesc = string.Empty;
                        // Header fields are reassigned from Settings on every iteration, and the
                        // shipment number is always sent blank.
                        saveCheckList.ShipmentNo = "";
                        saveCheckList.TruckType = Settings.TruckType;
                        saveCheckList.LicensePlate = Settings.TruckLicense;
                        saveCheckList.DriverLicense = Settings.DriverLicense;
                        saveCheckList.DriverName = Settings.DriverName;
                        saveCheckList.CheckedUser = Settings.UserName;
                        checkList.IsChecked = item.IsChecked;
                        checkList.SafetyId = item.SafetyId;
                        checkList.FleetId = item.FleetId;
                        warningDesc = item.Description;
                        saveCheckList.CheckedResults.Add(checkList);

                        // Returning here leaves the lambda without saving. The popup callback
                        // re-enables the button so the driver can fix the item and retry.
                        if (item.IsMajor && item.IsChecked == false)
                        {
                            isMajorFalse = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertMessage(safetyVM.Resources["MsgNotSafety"], "AlertWarning", warningDesc, "SAFETY"), true);
                                btnConfirm.IsEnabled = true;
                            });
                            return;
                        }

                        // Counts photos tagged with this item's SafetyId. This relies on
                        // TakePicture_Tapped storing the frame's AutomationId as the SafetyId.
                        var imageCount = saveCheckList.CheckedPictures.Where(cp => cp.SafetyId == item.SafetyId).Count();
                        // A photo is demanded only when both TakePicture and IsPicture are true
                        // and no matching photo exists.
                        if (item.TakePicture && item.IsPicture && imageCount == 0)
                        {
                            isNoPicture = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertMessage(safetyVM.Resources["MsgTakePhoto"], "AlertWarning", warningDesc, "SAFETY"), true);
                                btnConfirm.IsEnabled = true;
                            });
                            return;
                        }
                    }

                    if (!isMajorFalse && !isNoPicture)
                    {
                        // The save runs synchronously inside the message callback. Only its
                        // boolean result decides success or failure.
                        if (safetySvc.SaveTruckCheckList(saveCheckList))
                        {
                            CultureInfo provider = new CultureInfo("en-US");
                            // The en-US culture keeps the value at eight Gregorian digits (year,
                            // month, day) whatever the device culture.
                            Settings.SafetyCheckDate = DateTime.Now.ToString("yyyyMMdd", provider);

                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // A waiting indicator covers the switch to a new navigation root
                                // and is popped once the switch is made.
                                await PopupNavigation.Instance.PushAsync(new CALRENIA.Views.Popups.WaitingIndicator(), true);

                                Application.Current.MainPage = new NavigationPage(new DriverHome());

                                await PopupNavigation.Instance.PopAsync();
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // The button is re-enabled so the driver can retry the save.
                                await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertMessage(safetyVM.Resources["MsgUnableSave"], "AlertError", "", "ALERT"), true);
                                btnConfirm.IsEnabled = true;
                            });
                            return;
                        }
                    }
                }
            });
        }


        async void TakePicture_Tapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            // Camera permission is requested only when not already granted. If it is still denied,
            // file stays null and the handler returns without a message, the same as when the
            // camera is cancelled.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (status != PermissionStatus.Granted)
            {
                status = (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera))[Permission.Camera];
            }
            var file = status == PermissionStatus.Granted ? await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "Safety", PhotoSize = PhotoSize.Medium, DefaultCamera = CameraDevice.Rear }) : null;
            if (file == null)
            {
                return;
            }
            // Copying into memory gives both the byte array and its length. The camera stream is
            // disposed afterwards.
            var memoryStream = new System.IO.MemoryStream();
            using (var stream = file.GetStream())
            {
                stream.CopyTo(memoryStream);
            }
            // ContentType receives the file extension including its dot, for example ".jpg".
            saveCheckList.CheckedPictures.Add(new ImageDataModel { SafetyId = frame.AutomationId, ImageType = "SAFETY", FileName = System.IO.Path.GetFileName(file.Path), ContentType = System.IO.Path.GetExtension(file.Path), FileSize = memoryStream.Length, ImageBytes = memoryStream.ToArray() });
            ((StackLayout)frame.Parent).Children.Add(new Image { Source = ImageSource.FromStream(() => file.GetStream()), HeightRequest = 60, WidthRequest = 60 });
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private void switchTruckChecklist_Toggled(object sender, ToggledEventArgs e)
        {

        }

        private void stackSelectAll_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PopupNavigation.Instance.PushAsync(new Views.Popups.AlertMessage(safetyVM.Resources["MsgConfirmSelectAll"], "AlertWarning", "SAFETY", "CONFIRM"), true);
                // Subscribed after the popup is pushed and unsubscribed after either answer, so a
                // cancelled confirm leaves no handler behind.
                MessagingCenter.Subscribe<Views.Popups.AlertMessage, bool>((App)Application.Current, "IsConfirm", (senderX, arg) =>
                {
                    if (arg == true)
                    {
                        // For example, when the flag is false a confirm sets it to true and checks
                        // every item, and the new page is built with true, showing the all-checked
                        // icon.
                        isChecked = !isChecked;
                        foreach (var item in safetyVM.CheckList)
                        {
                            item.IsChecked = isChecked;
                        }

                        // Pushing the new page and then removing this one leaves a single Safety
                        // page on the navigation stack.
                        Navigation.PushAsync(new Safety(isChecked));
                        Navigation.RemovePage(this);
                    }
                    MessagingCenter.Unsubscribe<Views.Popups.AlertMessage, bool>((App)Application.Current, "IsConfirm");
                });
            });
        }
    }
}

/*
 * Collects an abnormality report: the driver picks a cause, takes one or more photos and may add a
 * remark, then confirms to send it through AbnormalService.CreateCase. TakePicture_Tapped reads
 * each captured photo into bytes, appends it to picStore.ImageList and adds a thumbnail with its
 * own delete button to stackPict. btnConfirm_Clicked fills the shared abnormal model from Settings
 * coordinates, the licenses given to the constructor, the picker and the editor, and shows a
 * waiting popup during the call. Success replaces the app root with DriverHome; any failure shows
 * a warning popup for two seconds.
 */
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TMS.Dto;
using CALRENIA.Services;
using System.Drawing;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Abnormality : ContentPage
    {
        /// <summary>
        /// Created once per page, so a retried confirm overwrites the same object's fields.
        /// </summary>
        AbnormalModel abnormal;
        AbnormalityViewModel abnormalityVM;
        Image image;
        MediaFile file;
        ImageStoreModel picStore;
        Button btnDelete;
        public string username;
        public string password;
        /// <summary>
        /// These two licenses are copied into the report when it is confirmed.
        /// </summary>
        public string truckLicense;
        public string driverLicense;

        public Abnormality(string Username, string Password, string TruckLicense, string DriverLicense)
        {
            InitializeComponent();

            username = Username;
            password = Password;
            truckLicense = TruckLicense;
            driverLicense = DriverLicense;

            abnormal = new AbnormalModel();
            abnormalityVM = new AbnormalityViewModel();
            picStore = new ImageStoreModel();

            // The view model also supplies the Resources strings used for every alert and popup
            // text on this page.
            this.BindingContext = abnormalityVM;

        }

        private void pckSelectCause_SelectedIndexChanged(object sender, EventArgs e)
        {
            var reason = pckSelectCause.Items[pckSelectCause.SelectedIndex];

        }

        private void scrollViewContent_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Content height minus viewport height is the largest possible scroll offset. With
            // content 1000 and viewport 600 this is 400, so the button stack stays visible up to
            // ScrollY 396 (400 > 399) and hides from ScrollY 397 on, within 3 units of the bottom.
            double StackContentHeight = stackViewContent.Height - ((ScrollView)sender).Height;
            double Acceptable = 3;
            stckButton.IsVisible = (StackContentHeight > e.ScrollY + Acceptable) ? true : false;
        }

        private async void TakePicture_Tapped(object sender, EventArgs e)
        {
            // The request runs only when the camera is not already granted, and only its camera
            // result decides whether to stop.
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera) != PermissionStatus.Granted
                && (await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage, Permission.Camera))[Permission.Camera] != PermissionStatus.Granted)
                return;
            // A null result ends the handler before anything is added to the list or the layout.
            file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { PhotoSize = PhotoSize.Small, Directory = "Sample", Name = "AbnormalImageTmp.png" });
            if (file == null)
                return;
            // The bytes are read right away, so the report carries the image content as well as
            // its path.
            var imageItem = new ImageDataModel { ImageByte = System.IO.File.ReadAllBytes(file.Path), ImageName = System.IO.Path.GetFileName(file.Path), ImagePath = file.Path };
            picStore.ImageList.Add(imageItem);
            image = new Image { Source = ImageSource.FromFile(file.Path), HeightRequest = 90, Aspect = Aspect.AspectFit };
            btnDelete = new Button { Text = "X" };
            var picture = new StackLayout { WidthRequest = 90, Children = { image, btnDelete } };
            // The lambda captures the local picture and imageItem, so each delete button removes
            // its own photo even though the image and btnDelete fields are replaced by later
            // captures.
            btnDelete.Clicked += async (s, args) =>
            {
                // The photo is removed from both the layout and the upload list only when the user
                // chooses the Delete option.
                if (await DisplayAlert(abnormalityVM.Resources["DeletePicture"], "", abnormalityVM.Resources["Delete"], abnormalityVM.Resources["Cancel"]))
                {
                    stackPict.Children.Remove(picture);
                    picStore.ImageList.Remove(imageItem);
                }
            };
            stackPict.Children.Add(picture);
        }

        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            this.btnConfirm.IsEnabled = false;

            // Without at least one photo and a selected cause, nothing is sent and the same
            // warning as a failed save is shown.
            if ((picStore.ImageList.Count > 0) && (pckSelectCause.SelectedItem != null))
            {

                var reason = pckSelectCause.SelectedItem as BaseModel;

                IAbnormalService abnormalSvc = new AbnormalService();

                abnormal.Latitude = Settings.Latitude;
                abnormal.Longitude = Settings.Longitude;
                abnormal.DriverLecense = driverLicense;
                abnormal.TruckLicense = truckLicense;

                if (abnormal.Latitude == 0)
                {
                    abnormal.Latitude = 0;
                    abnormal.Longitude = 0;
                }

                abnormal.ReasonCode = reason.Code;
                abnormal.RemarkText = this.RemarkEditor.Text;
                // An empty editor yields null here, which is replaced by "-".
                if (abnormal.RemarkText == null)
                    abnormal.RemarkText = "-";

                abnormal.ImageList = picStore.ImageList;

                // The waiting indicator is popped in both result branches before the result popup
                // is pushed.
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);

                if (await abnormalSvc.CreateCase(abnormal) == true)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(abnormalityVM.Resources["Complete"], abnormalityVM.Resources["SaveSuccessful"], "ALERT"), true);
                    // The two-second delay keeps the result popup visible; it is popped only after
                    // MainPage has been replaced.
                    await System.Threading.Tasks.Task.Delay(2000);
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

                }

                else
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(abnormalityVM.Resources["Warning"], abnormalityVM.Resources["SaveNotSuccessful"], "ALERT"), true);
                    await System.Threading.Tasks.Task.Delay(2000);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

                }

            }
            else
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Views.Popups.ConfirmPopup(abnormalityVM.Resources["Warning"], abnormalityVM.Resources["SaveNotSuccessful"], "ALERT"), true);
                await System.Threading.Tasks.Task.Delay(2000);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
            // The button stays disabled while the handler awaits, which blocks repeated taps, and
            // is turned back on here on every path.
            this.btnConfirm.IsEnabled = true;

        }


        /// <summary>
        /// Returning true stops the default back handling once this page has been popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }


    }

}

/*
 * Startup page that shows a centered logo on a blue background and waits three seconds when it
 * appears. It then compares the version from AuthorizService with the device build version. On a
 * mismatch it shows an update popup and closes the app once an "IsConfirm" message arrives. On a
 * match it logs in automatically from stored settings, or opens Login. Automatic login fetches
 * user info with the stored credentials and device token, and copies it into settings and
 * application properties. It then routes to DriverHome, falling back to Login on refusal or error.
 */
using System;
using CALRENIA.Crosses;
using CALRENIA.Models;
using CALRENIA.Services;
using Xamarin.Forms;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Services;
using Plugin.Settings;
using TMS.Dto;
using System.Threading.Tasks;

namespace CALRENIA.Views
{
    public class SplashScreen : ContentPage
    {
        Image splashImage;
        /// <summary>
        /// Set by the caller; automatic login is tried only when this is true and both the stored
        /// user name and password are non-empty.
        /// </summary>
        bool _autoLogin;
        public SplashScreen(bool autoLogin)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            _autoLogin = autoLogin;
            var absoluteLayout = new AbsoluteLayout();

            splashImage = new Image
            {
                Source = "LOGO_TMS1.png",
                Scale = 0.4
            };

            AbsoluteLayout.SetLayoutFlags(splashImage, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position 0.5,0.5 centers the image at its natural size, which the 0.4
            // Scale then shrinks visually.
            AbsoluteLayout.SetLayoutBounds(splashImage, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            absoluteLayout.Children.Add(splashImage);

            BackgroundColor = Color.FromHex("#2F89BD");
            Content = absoluteLayout;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Task.Delay(3 * 1000); //3 seconds

            /**** เช็คว่าเป็นเวอร์ชั่นล่าสุดหรือไม่ ****/
            IAuthorizService _authorizService = new AuthorizService();
            string _appVersion = _authorizService.GetAppVersion();
            IBuildVersion buildVersion = Xamarin.Forms.DependencyService.Get<IBuildVersion>();
            string temp_version = buildVersion.GetVersionNumber();

            // Any difference triggers the update prompt, not only an older build.
            if (_appVersion.ToString() != temp_version)
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPallet("", "กรุณาดาวน์โหลดแอปเวอร์ชั่นใหม่", "ALERTVERSION"));
                // The subscription is registered on the App after the popup is pushed. It removes
                // itself on the first message, so the app closes on that message whatever its bool
                // value.
                MessagingCenter.Subscribe<ConfirmPallet, bool>((App)Application.Current, "IsConfirm", (senderX, arg) =>
                {
                    MessagingCenter.Unsubscribe<ConfirmPallet, bool>((App)Application.Current, "IsConfirm");
                    {
                        buildVersion.CloseApplication();
                    }
                }, null);
            }
            else
            {
                if (!String.IsNullOrEmpty(Settings.UserName) && !String.IsNullOrEmpty(Settings.Password) && _autoLogin)
                {
                    // Not awaited, so OnAppearing finishes while login runs.
                    loginAsync(true);
                }
                else
                {
                    Application.Current.MainPage = new Login(true);
                }
            }
        }

        private async void loginAsync(Boolean isAuto)
        {
            try
            {
                var _token = DependencyService.Get<INotificationInstance>().GetDeviceToken();

                var _authorizService = new AuthorizService();
                var userInfo = _authorizService.GetUserInfo(Settings.UserName, Settings.Password, _token);

                if (userInfo.IsAuthorize)
                {
                    App.SetApplicationProperty(App.UserInfo, userInfo);

                    //เซ็ตค่าให้รู้ว่าล็อกอินเสร็จแล้ว
                    Settings.UserName = userInfo.UserName;
                    // Stored credentials are replaced by the values returned for the user, so the
                    // next automatic login uses them.
                    Settings.Password = userInfo.Password;
                    Settings.BearerToken = userInfo.BearerToken;
                    Settings.TruckLicense = userInfo.DriverInfo.TruckLicense;
                    Settings.DriverLicense = userInfo.DriverInfo.CitizenId;
                    Settings.DriverName = userInfo.FullName;
                    Settings.CheckInDistance = userInfo.CheckInDistance;
                    Settings.DeviceID = userInfo.DeviceID;

                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                }
                else
                {
                    Application.Current.MainPage = new Login(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the block shows its message first, then the app returns to the
                // Login page.
                await DisplayAlert("", ex.Message, "OK");
                Application.Current.MainPage = new Login(true);
            }
        }
    }
}

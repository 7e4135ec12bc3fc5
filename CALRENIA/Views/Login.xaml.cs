/*
 * Login screen that lets the user pick Thai or English, checks network access and authenticates
 * through AuthorizService. On success the returned user data goes into the application properties
 * and Settings, and the root page switches to DriverHome. Each language tap restyles both label
 * frames, stores the code in Settings.Language and binds a new LoginViewModel, whose Resources
 * supply the messages. OnSizeAllocated adapts the layout to orientation, while OnAppearing and
 * OnDisappearing attach and detach the focus handlers that slide the content while a field is
 * focused.
 */
using System;
using System.Linq;
using CALRENIA.Crosses;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        LoginViewModel loginVM;
        /// <summary>
        /// Last allocated size, kept so the orientation is switched only when the size actually
        /// changes.
        /// </summary>
        double width = 0;
        double height = 0;
        readonly bool _autoLogin;
        /// <summary>
        /// Thai is selected and highlighted on construction, before the view model is bound.
        /// </summary>
        public Login(bool autoLogin)
        {
            InitializeComponent();
            _autoLogin = autoLogin;
            loginVM = new LoginViewModel();
            switchLanguage("TH");
            lblTH.TextColor = Color.White;
            lblTHFrame.BackgroundColor = Color.Orange;
            BindingContext = loginVM;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // OnSizeAllocated can run several times with the same size, and this check switches
            // orientation only on a real change; landscape (width > height) lays the login stack
            // out horizontally.
            if (width != this.width || height != this.height)
            {
                this.width = width;
                this.height = height;

                if (width > height)
                {
                    stckLogin.Orientation = StackOrientation.Horizontal;
                }
                else
                {
                    stckLogin.Orientation = StackOrientation.Vertical;
                }
            }

            // Margins are recomputed on every call from the stored size, e.g. 400 x 800 gives a
            // logo side margin of 50 and a vertical margin of 80.
            double thickness1 = this.width / 8;
            imgLogo.Margin = new Thickness(thickness1, 0);

            double thickness2 = this.height / 10;
            stackMargin.Margin = new Thickness(0, thickness2);
        }

        /// <summary>
        /// Highlights EN, resets TH to its unselected look, switches the language and clears any
        /// error text left from the previous language.
        /// </summary>
        void tabENLabel_Tapped(object sender, EventArgs e)
        {
            lblEN.TextColor = Color.White;
            lblENFrame.BackgroundColor = Color.Orange;

            lblTH.TextColor = Color.Black;
            lblTHFrame.BackgroundColor = Color.Transparent;
            switchLanguage("EN");
            lblError.Text = "";
        }

        void tabTHLabel_Tapped(object sender, EventArgs e)
        {
            lblTH.TextColor = Color.White;
            lblTHFrame.BackgroundColor = Color.Orange;

            lblEN.TextColor = Color.Black;
            lblENFrame.BackgroundColor = Color.Transparent;
            switchLanguage("TH");
            lblError.Text = "";
        }

        void switchLanguage(string LangCode)
        {
            // The language code is stored before the view model is recreated, so the new instance
            // is built with the new setting in place and then rebound.
            Settings.Language = LangCode;
            loginVM = new LoginViewModel();
            BindingContext = loginVM;
        }

        async void btnLogin_Clicked(object sender, EventArgs e)
        {
            var current = Connectivity.NetworkAccess;
            // Unsubscribing before subscribing keeps a single handler attached no matter how often
            // Login is pressed.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            // The login attempt goes ahead when a Wi-Fi profile is present or internet access is
            // reported; otherwise only the no-internet popup is shown.
            if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi) || current == NetworkAccess.Internet)
            {
                try
                {
                    // Every path through the try and the catch pops this waiting indicator once
                    // the attempt ends.
                    await PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);

                    string deviceToken = DependencyService.Get<INotificationInstance>().GetDeviceToken();

                    UserLoginModel result = null;
                    IAuthorizService authorizService = new AuthorizService();
                    // The device token from the platform notification service is sent along with
                    // the typed credentials.
                    result = authorizService.GetUserInfo(txtUserName.Text, txtPassword.Text, deviceToken);

                    if (result.IsAuthorize)
                    {
                        // Stores the whole user object in the application properties and copies
                        // the fields used later into Settings before the root page is replaced.
                        App.SetApplicationProperty(App.UserInfo, result);
                        Settings.UserName = result.UserName;
                        Settings.Password = result.Password;
                        Settings.BearerToken = result.BearerToken;
                        Settings.TruckLicense = result.DriverInfo.TruckLicense;
                        Settings.DriverLicense = result.DriverInfo.CitizenId;
                        Settings.DriverName = result.FullName;
                        Settings.CheckInDistance = result.CheckInDistance;
                        Settings.DeviceID = result.DeviceID;
                        Application.Current.MainPage = new NavigationPage(new DriverHome());

                        await PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        lblError.Text = loginVM.Resources["Incorrect"];
                        await PopupNavigation.Instance.PopAsync(true);
                    }

                }
                catch (Exception ex)
                {
                    // Any failure during the attempt, including in the service call, shows its
                    // exception message in the error label.
                    lblError.Text = ex.Message;
                    await PopupNavigation.Instance.PopAsync(true);
                }
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new WarningInternet(), true);
            }
        }

        void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var access = e.NetworkAccess;
            var profiles = e.ConnectionProfiles;
        }

        /// <summary>
        /// Rebinds the current view model and attaches the focus handlers each time the page
        /// appears, matched by the removals in OnDisappearing so the handlers never stack up.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            BindingContext = loginVM;
            txtUserName.Focused += InputFocused;
            txtPassword.Focused += InputFocused;

            txtUserName.Unfocused += InputUnfocused;
            txtPassword.Unfocused += InputUnfocused;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            txtUserName.Focused -= InputFocused;
            txtPassword.Focused -= InputFocused;

            txtUserName.Unfocused -= InputUnfocused;
            txtPassword.Unfocused -= InputUnfocused;
        }

        void InputFocused(object sender, EventArgs args)
        {
            // Slides the whole page content up by 165 units over 250 ms while either field has
            // focus; InputUnfocused moves it back to its original position.
            Content.LayoutTo(new Rectangle(0, -165, Content.Bounds.Width, Content.Bounds.Height), 250, null);
        }
        void InputUnfocused(object sender, EventArgs args)
        {
            Content.LayoutTo(new Rectangle(0, 0, Content.Bounds.Width, Content.Bounds.Height), 250, null);
        }

        private void lblForgotPassword_Tapped(object sender, EventArgs e)
        {

        }

        private void lblRegister_Tapped(object sender, EventArgs e)
        {

        }
    }
}

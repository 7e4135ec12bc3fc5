/*
 * Tests that drive the app through AppHarness: each boots it, sometimes logs in as a named
 * account, then acts on controls by name and checks shown text, popups, the current page, stored
 * settings and Handset.Closed. Expected texts are read from TextResources tables, so the checks
 * follow the resources rather than fixed strings. Each harness is disposed by its using
 * declaration.
 */
using System.Linq;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using Phone;
using Plugin.Settings;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 8: J1-J4, the home screen, J27, J28 (texts in Thai, the app's first language).
    public class StartTests
    {
        /// <summary>
        /// Reads the "Common" table, and Home reads the "DriverHome" table; a missing key makes the
        /// test fail at lookup.
        /// </summary>
        static string Common(string key) => TextResources.For("Common")[key];

        static string Home(string key) => TextResources.For("DriverHome")[key];

        [Fact]
        public void J3_RightLogin_ReachesHomeWithTheDriversStatus_AndIsRemembered()
        {
            using var h = new AppHarness().Boot().Login("somsak");
            Assert.Equal(Common("REGISTERED"), h.Text("lblJobstatus"));
            Assert.Contains("Somsak Rakdee", h.Screen);
            Assert.Contains("Image imgProfile: File: ProfileMan.png", h.Screen);
            // The stored user name is what J2 depends on to log in by itself after a restart.
            Assert.Equal("somsak", Settings.UserName);
            Assert.Empty(h.Popups);
        }

        [Fact]
        public void J3_WrongPassword_ShowsIncorrect_AndTheOverlayIsGone_NoNetworkWarns()
        {
            using var h = new AppHarness().Boot();
            h.WaitPage<Login>();
            h.Type("txtUserName", "somsak");
            h.Type("txtPassword", "4321");
            h.Tap("btnLogin");
            // A wrong password keeps the Login page with an error and no popup.
            Assert.Equal(Common("Incorrect"), h.Text("lblError"));
            Assert.Empty(h.Popups);
            Assert.IsType<Login>(h.Page);
            // With the network off, the same tap must raise exactly one popup, the internet
            // warning.
            h.Do("network off");
            h.Tap("btnLogin");
            Assert.IsType<CALRENIA.Views.Popups.WarningInternet>(Assert.Single(h.Popups));
        }

        [Fact]
        public void J4_LanguageSwitch_ChangesTextsAndPlaceholders()
        {
            using var h = new AppHarness().Boot();
            h.WaitPage<Login>();
            // Login starts in Thai; after switching to English the placeholder is checked too, and
            // switching back restores the Thai text.
            Assert.Equal("เข้าสู่ระบบ", h.Text("btnLogin"));
            h.Tap("lblEN");
            Assert.Equal("Log in", h.Text("btnLogin"));
            Assert.Equal("User name", h.Find<Entry>("txtUserName").Placeholder);
            h.Tap("lblTH");
            Assert.Equal("เข้าสู่ระบบ", h.Text("btnLogin"));
        }

        [Fact]
        public void J1_VersionMismatch_ShowsTheDownloadDialog_AndAButtonClosesTheApp()
        {
            // The store reports a version different from the app's, so boot raises the version
            // dialog, which is waited for rather than asserted at once.
            using var h = new AppHarness(store => store.AppVersion = "9.9.9").Boot();
            h.WaitFor(() => h.Popups.Count == 1, "the version dialog");
            Assert.Contains("กรุณาดาวน์โหลดแอปเวอร์ชั่นใหม่", h.Screen);
            // Checked before the tap, so only btnConfirmNo can account for the app closing.
            Assert.False(Handset.Closed);
            h.Tap("btnConfirmNo");
            Assert.True(Handset.Closed);
        }

        [Fact]
        public void J2_RememberedAccount_LogsInByItself_ItsPasswordKeptOutOfTheSettings()
        {
            using var h = new AppHarness().Boot().Login("prasit");
            // After login the "Password" setting still reads empty, so the automatic login must
            // not rely on it.
            Assert.Equal("", CrossSettings.Current.GetValueOrDefault("Password", ""));
            h.Restart();
            h.WaitPage<DriverHome>();
            Assert.Equal("prasit", Settings.UserName);
        }

        /// <summary>
        /// Each row gives a user, then space-separated tile names expected visible, enabled and
        /// disabled; somsak, for example, sees TakePictureColor but not CheckinColor and has only
        /// OncilckCheckin enabled.
        /// </summary>
        [Theory]
        [InlineData("somsak", "TakePictureColor Origin Destination DetailProduct", "OncilckCheckin", "OncilckShippingpoint OncilckShipTo")]
        [InlineData("prasit", "TakePictureColor OriginColor Destination DetailProductColor", "OncilckCheckin OncilckShippingpoint OncilckDetailProduct", "OncilckShipTo")]
        public void Home_TilesFollowTheStatus(string user, string shown, string enabled, string disabled)
        {
            using var h = new AppHarness().Boot().Login(user);
            Assert.True(h.Visible("gridMainMenu") && h.Visible("stackStatus") && !h.Visible("gridMenuSafety"));
            // Each of these eleven tiles must be visible exactly when listed in shown, so unlisted
            // ones are checked hidden; the name is the failure message.
            foreach (var name in "CheckinColor TakePictureColor Checkin OriginColor OriginLoading OriginLoadDock Origin DestinationColor Destination DetailProductColor DetailProduct".Split(' '))
                Assert.True(shown.Split(' ').Contains(name) == h.Visible(name), name);
            foreach (var name in enabled.Split(' '))
                Assert.True(h.Find<VisualElement>(name).IsEnabled, name);
            foreach (var name in disabled.Split(' '))
                Assert.False(h.Find<VisualElement>(name).IsEnabled, name);
        }

        [Fact]
        public void J27_J28_SafetyMenuUntilSurveyed_HomeReloads_BackAsksAndYesClosesTheApp()
        {
            using var h = new AppHarness().Boot().Login("somchai");
            Assert.True(h.Visible("gridMenuSafety") && h.Visible("stackImgSafetyBoy") && !h.Visible("gridMainMenu"));
            var first = h.Page;
            h.Tap("imgHome");
            // Tapping home must give a fresh DriverHome instance, not the page already shown.
            Assert.NotSame(first, h.WaitPage<DriverHome>());
            h.Do("back");
            // Back on the home screen must ask first, with one QuestionPopup; confirming it closes
            // the app.
            Assert.IsType<Views.Popups.QuestionPopup>(Assert.Single(h.Popups));
            Assert.Contains(Common("ApplicationClose"), h.Screen);
            h.TapText(Common("Confirm"));
            Assert.True(Handset.Closed);
        }
    }
}

/*
 * Tests the daily safety survey: ticking items, taking the photos it asks for, and confirming. A
 * new driver is booted with no survey for today. OpenSurvey checks that home shows only the safety
 * menu, and Confirm answers yes in the confirm dialog. After the survey saves, home shows the main
 * menu, and the store holds one survey with its photos.
 */
using System.Linq;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 9: J6, the daily safety survey (somchai: AVAILABLE, today's survey not done).
    public class SafetyTests
    {
        /// <summary>
        /// The driver licence used to find the saved survey in the store.
        /// </summary>
        const string Somchai = "1100100000011";

        static string T(string key) => TextResources.For("Safety")[key];

        static Safety OpenSurvey(AppHarness h)
        {
            // The precondition: before the survey, home shows the safety menu and hides the main
            // menu.
            Assert.True(h.Visible("gridMenuSafety") && !h.Visible("gridMainMenu"));
            h.TapText(TextResources.For("DriverHome")["Safety"]);
            return h.WaitPage<Safety>();
        }

        static void Confirm(AppHarness h)
        {
            h.Tap("btnConfirm");
            Assert.Contains(T("ConfirmAcceptShipment"), h.Screen);
            h.Tap("btnConfirmYes");
        }

        static void TakeEveryPhotoAsked(AppHarness h)
        {
            // Taps every photo frame present at that moment, so the photos asked for depend on the
            // survey page.
            var frames = h.All<Element>().Where(e => e.StyleId == "frameTakePic").ToList();
            frames.ForEach(f => FormsPlatform.Tap(f));
            AppHarness.Settle();
        }

        [Fact]
        public void J6_SelectAll_PhotosAndConfirm_SavesTodaysSurvey_AndHomeShowsTheTiles()
        {
            using var h = new AppHarness().Boot().Login("somchai");
            var first = OpenSurvey(h);
            h.Tap("stackSelectAll");
            Assert.Contains(T("MsgConfirmSelectAll"), h.Screen);
            h.Tap("btnConfirmYes");
            // Select all reopens the survey as a new Safety page, so the test waits for an
            // instance other than the first.
            h.WaitFor(() => h.Page is Safety s && s != first, "the survey reopened all ticked");
            Assert.True(h.Visible("imageAllChecked"));
            Assert.DoesNotContain("CheckBox: [ ]", h.Screen);
            TakeEveryPhotoAsked(h);
            Confirm(h);
            h.WaitPage<DriverHome>();
            Assert.True(h.Visible("gridMainMenu") && h.Visible("CheckinColor") && !h.Visible("gridMenuSafety"));
            lock (h.Store)
            {
                var saved = Assert.Single(h.Store.SafetyChecks, c => c.DriverLicense == Somchai);
                // All 8 items are saved as checked, with photos for S02 and S06, in sorted order.
                Assert.True(saved.CheckedSafety && saved.CheckedResults.Count == 8 && saved.CheckedResults.All(r => r.IsChecked));
                var photos = h.Store.Images.Where(i => i.Kind == "SAFETY" && i.Key == saved.CheckedId.ToString()).Select(i => i.Image.SafetyId);
                Assert.Equal(new[] { "S02", "S06" }, photos.OrderBy(x => x));
            }
            h.Tap("imgHome");
            h.WaitPage<DriverHome>();
            Assert.True(h.Visible("gridMainMenu"));
        }

        [Fact]
        public void J6_UntickedMajorItem_IsRefusedWithMsgNotSafety_NothingSaved_AndTheNextConfirmSavesOnce()
        {
            using var h = new AppHarness().Boot().Login("somchai");
            OpenSurvey(h);
            TakeEveryPhotoAsked(h);
            // Confirming with no item ticked is refused. The alert quotes the first major item,
            // and nothing is saved.
            Confirm(h);
            Assert.Contains(T("MsgNotSafety"), h.Screen);
            Assert.Equal("\"Tyres inflated, no cuts or bald spots\"", h.Text("lblAlertDescription"));
            lock (h.Store)
                Assert.DoesNotContain(h.Store.SafetyChecks, c => c.DriverLicense == Somchai);
            // Back closes the alert and stays on the survey. After every box is ticked, the next
            // confirm saves exactly one survey.
            h.Do("back");
            Assert.Empty(h.Popups);
            Assert.IsType<Safety>(h.Page);
            var boxes = h.All<CheckBox>();
            boxes.ForEach(b => FormsPlatform.Check(b, true));
            Confirm(h);
            h.WaitPage<DriverHome>();
            lock (h.Store)
                Assert.Single(h.Store.SafetyChecks, c => c.DriverLicense == Somchai);
        }
    }
}

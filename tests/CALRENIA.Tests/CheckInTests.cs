/*
 * Drives the check-in, check-in photo and queue-ticket screens against a fresh in-process TMS
 * server, one harness per test. Each test optionally edits the seeded Store, boots and logs in,
 * moves the phone with "gps" commands and taps, then checks both sides. On the phone it asserts
 * the page type, label texts and popup messages. On the server it reads the Store under its lock,
 * since the server writes it from other threads. Expected messages come from TextResources, so the
 * assertions follow the same strings the app shows.
 */
using System;
using System.IO;
using System.Linq;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using Phone;
using TMS.Dto;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 10: J7 check in and queue, J8 the truck's check-in photos, J9 the queue ticket.
    public class CheckInTests
    {
        /// <summary>
        /// A Phone command that puts the handset close to the SP01 site. The J7 check-in is
        /// expected to land on SP01 from here.
        /// </summary>
        const string NearSP01 = "gps 14.5290 100.9110";

        /// <summary>
        /// Looks up the text a page shows for a key. Assertions then match the app's own strings
        /// rather than copies of them.
        /// </summary>
        static string T(string page, string key) => TextResources.For(page)[key];


        /// <summary>
        /// Seeds a passed safety check dated now for driver licence 1100100000011, the citizen id
        /// the J7 tests look up in Registers, then boots and logs in.
        /// </summary>
        static AppHarness SurveyedSomchai() =>
            new AppHarness(s => s.SafetyChecks.Add(new SafetyCheckedModel { DriverLicense = "1100100000011", CheckedDate = DateTime.Now, CheckedSafety = true }))
                .Boot().Login("somchai");

        /// <summary>
        /// Gives the handset's camera a file whose bytes are just `content`, then taps the frame
        /// that takes the picture. J8 can then decode each stored image back to this text and tell
        /// the sides apart.
        /// </summary>
        static void Photo(AppHarness h, string frame, string content)
        {
            // The path is derived from `content`, so repeated calls with the same content
            // overwrite one temp file.
            var file = Path.Combine(Path.GetTempPath(), "calrenia-" + content + ".jpg");
            File.WriteAllText(file, content);
            h.Do("photo " + file);
            h.Tap(frame);
        }

        [Fact]
        public void J7_AvailableDriverNearSP01_ChecksIn_AndIsRegisteredInItsQueue()
        {
            using var h = SurveyedSomchai();
            // Before any registration, the ticket icon refuses with NotRegister.
            h.Shows("tap imgMobileTicket", T("DriverHome", "NotRegister"));
            h.Do(NearSP01);
            h.Tap("OncilckCheckin");
            h.WaitPage<CheckIn>();
            // The check-in page must name the site picked from the GPS position.
            Assert.Contains("Label: SP01", h.Screen);
            h.Shows("tap btnConfirm", T("CheckIn", "RegisterComplete"));
            h.WaitPage<DriverHome>();
            Assert.Equal(T("DriverHome", "REGISTERED"), h.Text("lblJobstatus"));
            Assert.True(h.Visible("TakePictureColor"));
            // The Store is shared with the server's request threads, so it is read under its lock.
            lock (h.Store)
            {
                var r = h.Store.Registers.Single(x => x.CitizenId == "1100100000011");
                Assert.Equal(("SP01", "REGISTER", "REGISTERED"), (r.ShippingCode, r.RegisterType, r.RegisterStatus));
            }
        }

        [Fact]
        public void J7_TooFarFromEverySite_IsRefusedWithLocationErrTitle_AndAnotherCarriersPointWithLocationNotRegister()
        {
            using var h = SurveyedSomchai();
            // A position far from every site is refused with LocationErrTitle.
            h.Do("gps 15.2 101.6");
            h.Shows("tap OncilckCheckin", T("DriverHome", "LocationErrTitle"));
            // A position near a point that is not this driver's gives the other message,
            // LocationNotRegister.
            h.Do("gps 13.3612 100.9848");
            h.Shows("tap OncilckCheckin", T("DriverHome", "LocationNotRegister"));
            // Waits for the toast to close before checking that home is still the page and that
            // nothing was registered.
            h.WaitFor(() => h.Popups.Count == 0, "the toast gone");
            Assert.IsType<DriverHome>(h.Page);
            lock (h.Store)
                Assert.DoesNotContain(h.Store.Registers, x => x.CitizenId == "1100100000011");
        }

        [Fact]
        public void J8_ThreePhotos_AreStoredWithTheirSides_AndTile2NoLongerRefuses()
        {
            // Removes the seeded CHECKIN images for key 2, so this driver starts with no check-in
            // photos and tile 2 refuses.
            using var h = new AppHarness(s => s.Images.RemoveAll(i => i.Kind == "CHECKIN" && i.Key == "2")).Boot().Login("prasit");
            Assert.False(h.Visible("HavePicture"));
            h.Shows("tap OncilckShippingpoint", T("DriverHome", "PleaseTakePicture"));
            h.Do(NearSP01);
            h.Tap("OncilckCheckin");
            h.WaitPage<TakePictures>();
            // A first, wrong front photo is taken, then removed with its X and the delete answer.
            // This checks that a deleted photo is not sent.
            Photo(h, "frameTakePicFrontCar", "wrong");
            h.TapText("X");
            h.Answer("ลบ");
            Photo(h, "frameTakePicFrontCar", "front");
            Photo(h, "frameTakePic", "outorigin");
            Photo(h, "frameTakePicL", "left");
            // One "Button: X" line per kept photo: three, since the wrong one was deleted and
            // replaced.
            Assert.Equal(3, h.Screen.Split('\n').Count(l => l.EndsWith("Button: X")));
            h.Shows("tap btnConfirm", T("TakePictures", "TakePictureComplete"));
            h.WaitPage<DriverHome>();
            Assert.True(h.Visible("HavePicture"));
            lock (h.Store)
            {
                var sent = h.Store.Images.Where(i => i.Kind == "CHECKIN" && i.Key == "2").Select(i => i.Image).ToList();
                // Store order is not asserted, so names and decoded contents are sorted. Each name
                // carries the site and the side, for example "SP01-F.jpg front".
                Assert.Equal(new[] { "SP01-F.jpg front", "SP01-L.jpg left", "SP01-out(origin).jpg outorigin" },
                    sent.Select(i => i.ImageName + " " + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(i.ImageData))).OrderBy(x => x));
                // Every photo is filed under the driver's citizen id and the site,
                // "1100100000037/SP01".
                Assert.All(sent, i => Assert.Equal("1100100000037/SP01", i.ImageFolderPath));
            }
            h.Tap("OncilckShippingpoint");
            h.WaitPage<ScanningPage>();
        }

        [Fact]
        public void J8_QueuedAtAPointNoLongerListed_IsRefusedWithLocationErrTitle()
        {
            // Moves register 4's queue to SP09, a point the phone's site list lacks. Check-in must
            // refuse rather than crash.
            using var h = new AppHarness(s => s.Registers.Single(r => r.Id == 4).ShippingCode = "SP09").Boot().Login("somsak");
            h.Do(NearSP01);
            h.Shows("tap OncilckCheckin", T("DriverHome", "LocationErrTitle"));
            // The refusal must come from the app's own handling: no exception may reach the UI
            // thread unhandled.
            Assert.Empty(FormsPlatform.UnhandledExceptions);
            Assert.IsType<DriverHome>(h.Page);
        }

        [Fact]
        public void J8_MissingPhoto_IsRefusedWithPictureError()
        {
            using var h = new AppHarness().Boot().Login("somsak");
            h.Do(NearSP01);
            h.Tap("OncilckCheckin");
            h.WaitPage<TakePictures>();
            // Only two of the three sides are taken; frameTakePic is left out, so Confirm must
            // refuse.
            Photo(h, "frameTakePicFrontCar", "front");
            Photo(h, "frameTakePicL", "left");
            h.Shows("tap btnConfirm", T("TakePictures", "PictureError"));
            h.WaitFor(() => h.Popups.Count == 0, "the toast gone");
            Assert.IsType<TakePictures>(h.Page);
            lock (h.Store)
                Assert.DoesNotContain(h.Store.Images, i => i.Kind == "CHECKIN" && i.Key == "4");
        }

        [Fact]
        public void J9_Ticket_ShowsTheQueueTheServerComputed()
        {
            using var h = new AppHarness().Boot().Login("somsak");
            h.Tap("imgMobileTicket");
            // The ticket's view model is read straight from the page to compare with the server.
            var vm = h.WaitPage<Ticket>().TicketVM;
            RegisterModel q;
            // The queue is computed with the server's own Queue method for the same truck and
            // point.
            lock (h.Store)
                q = h.Store.Queue(new ShipmentSearchModel { TruckLicense = "70-1002", ShippingCode = "SP01" });
            Assert.Equal(("SP01-004", 1, "70-1002"), (vm.TicketNo, vm.SeqNo, vm.TruckLicense));
            Assert.Equal((q.QueueCode, q.QueueSeqNo), (vm.TicketNo, vm.SeqNo));
            // The wait in minutes may be up to one below the value computed here, since this
            // computation runs later than the app's. The interval is [QueueWait − 1, QueueWait].
            Assert.InRange(vm.WaitHours * 60 + vm.WaitMinutes, q.QueueWait - 1, q.QueueWait);
            // Only the date part of the server's timestamp is compared: the text before the first
            // space of its current-culture ToString().
            Assert.Equal(q.InQueueDate.ToString().Split(' ')[0], vm.Date);
            Assert.Equal(T("Ticket", "REGISTER"), h.Text("lblTitlePage"));
            Assert.Contains("Label: SP01-004", h.Screen);
        }
    }
}

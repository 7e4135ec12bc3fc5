/*
 * Covers the driver's work at the customer's drops: arrival check-in, arrival photos, contactless
 * and signed delivery, and the ship-to icon's drop list and map. Each test seeds the Store through
 * At, optionally with Drops to set the statuses of the drops and the driver. It then taps the home
 * tile or the ship-to icon and asserts the page or popup that opens. Server state is checked
 * through Statuses, a one-line summary read under the Store's lock. Expected texts come from the
 * DriverHome text resources.
 */
using System;
using System.Linq;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using CALRENIA.Views.Popups;
using Phone;
using TmsServer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 12: J16-J20 at the customer (home tile 3 and the ship-to icon), texts in Thai.
    public class DestinationTests
    {
        /// <summary>
        /// Every expected message here is a DriverHome text.
        /// </summary>
        static string T(string key) => TextResources.For("DriverHome")[key];


        /// <summary>
        /// After a confirm, the app returns home once its popups have closed; this waits for both.
        /// </summary>
        static void BackHome(AppHarness h) => h.WaitFor(() => h.Popups.Count == 0 && h.Page is DriverHome, "home again");

        // The driver logs in standing at (lat, lon): the app reads the position at its start. edit sets the server's state first.
        static AppHarness At(string user, double lat, double lon, Action<Store> edit = null)
        {
            // The harness is built first because its constructor resets the phone's location to
            // null.
            var h = new AppHarness(edit);
            // The position must be in place before Boot.
            Geolocation.PhoneLocation = new Location(lat, lon);
            return h.Boot().Login(user);
        }

        // The shipment's drops get these statuses, its driver that one.
        static Action<Store> Drops(string no, string driver, params string[] drops) => s =>
        {
            var sh = s.Shipment(no);
            // Status i goes to the shipment's i-th delivery note, in order; more statuses than
            // notes would index past the list.
            for (int i = 0; i < drops.Length; i++)
                sh.DeliveryNotes[i].DeliveryStatus = drops[i];
            // The driver is found through the shipment's LicenseCode, not through the logged-in
            // user.
            s.Driver(sh.LicenseCode).DeliveryStatus = driver;
        };

        static string Statuses(AppHarness h, string no)
        {
            lock (h.Store)
            {
                var s = h.Store.Shipment(no);
                // Format: shipment status, "/", driver status, ": ", then the drop statuses in
                // note order. Example: "INTRANSIT/CHECKIN: INTRANSIT CHECKIN INTRANSIT".
                return s.ShipmentStatus + "/" + h.Store.Driver(s.LicenseCode).DeliveryStatus + ": " + string.Join(" ", s.DeliveryNotes.Select(d => d.DeliveryStatus));
            }
        }

        [Fact]
        public void J16_Arrive_ChecksInAtThePickedDrop()
        {
            using var h = At("anan", 13.988, 100.617);
            h.Tap("OncilckShipTo");
            h.WaitFor(() => h.Popups.LastOrDefault() is SelectPointPopup, "the drops");
            Assert.Contains("Rangsit Home Mart", h.Screen);
            // Picking the second drop checks in only that drop; the driver's status follows it, as
            // the summary below shows.
            h.Shows("pick listPoints 2", T("CheckinShipToComplete"));
            BackHome(h);
            Assert.Equal(T("CHECKINs"), h.Text("lblJobstatus"));
            Assert.Equal(T("TAKEPICCHECKIN"), h.Text("lblDestinationColor"));
            Assert.Equal("INTRANSIT/CHECKIN: INTRANSIT CHECKIN INTRANSIT", Statuses(h, "SH24002"));
            lock (h.Store)
                Assert.Equal(13.988, h.Store.Shipment("SH24002").LastLatitude);
        }

        [Fact]
        public void J17_ArrivalPhotos_AreStoredWithTheirPosition_ADeletedOneLeftOut_AndTheDropIsUnloading()
        {
            // First drop and driver already CHECKIN, so tile 3 opens the arrival-photo page.
            using var h = At("anan", 13.668, 100.634, Drops("SH24002", "CHECKIN", "CHECKIN"));
            h.Tap("OncilckShipTo");
            h.WaitPage<TakePictureDestination>();
            h.Tap("frameImg");
            h.Tap("frameImg");
            h.Tap("frameImg");
            // After three photos the frame is hidden, so no more can be taken.
            Assert.False(h.Visible("frameImg"));
            // The delete button's text here has a trailing space and is matched exactly.
            h.TapText("X ");
            h.Answer(T("Delete"));
            h.Shows("tap btnConfirm", T("TakePictureComplete"));
            BackHome(h);
            Assert.Equal(T("UNLOADPRODUCT"), h.Text("lblDestinationColor"));
            // Confirming the photos moves the first drop and the driver to UNLOADING.
            Assert.Equal("INTRANSIT/UNLOADING: UNLOADING INTRANSIT INTRANSIT", Statuses(h, "SH24002"));
            lock (h.Store)
            {
                var photos = h.Store.Images.Where(i => i.Kind == "DES" && i.Key == "SH24002/CU101").Select(i => i.Image).ToList();
                Assert.Equal(2, photos.Count);
                // Each kept photo has bytes, the GPS as "lat,lon" from the login position, a
                // non-empty address and a capture time.
                Assert.All(photos, p => Assert.True(p.ImageBytes.Length > 0 && p.Gps == "13.668,100.634" && p.Address != "" && p.CaptureTime != null));
            }
        }

        [Fact]
        public void J17_NoPhoto_ShowsPictureError()
        {
            using var h = At("anan", 13.668, 100.634, Drops("SH24002", "CHECKIN", "CHECKIN"));
            h.Tap("OncilckShipTo");
            h.WaitPage<TakePictureDestination>();
            h.Shows("tap btnConfirm", T("PictureError"));
            h.WaitFor(() => h.Popups.Count == 0, "the toast gone");
            Assert.IsType<TakePictureDestination>(h.Page);
            // Without photos, every status stays as seeded.
            Assert.Equal("INTRANSIT/CHECKIN: CHECKIN INTRANSIT INTRANSIT", Statuses(h, "SH24002"));
        }

        [Fact]
        public void J18_Contactless_CompletesTheDrop()
        {
            // Position and seeded shipment SH24003 lead tile 3 to the contactless confirm page.
            using var h = At("wichai", 13.727, 100.78);
            h.Tap("OncilckShipTo");
            h.WaitPage<DeliveryConfirmGT>();
            // Backs out to check that the ship-to icon lists the drops, then backs out of its
            // popup.
            h.Do("back");
            h.Tap("imgShipTo");
            h.WaitFor(() => h.Popups.LastOrDefault() is SelectPointPopup, "the drops");
            Assert.Contains("Pathum Thani Supply", h.Screen);
            h.Do("back");
            h.Tap("OncilckShipTo");
            h.WaitPage<DeliveryConfirmGT>();
            Assert.Contains("Lat Krabang Construction", h.Screen);
            h.Shows("tap btnConfirmDoc", T("DeliveryCompleted"));
            BackHome(h);
            // Only the first drop becomes COMPLETE; the shipment and driver stay INTRANSIT.
            Assert.Equal("INTRANSIT/INTRANSIT: COMPLETE INTRANSIT", Statuses(h, "SH24003"));
            lock (h.Store)
            {
                var c = h.Store.CheckPoints.Single();
                // One checkpoint, direction OUTX, records leaving customer CU201 at the phone's
                // latitude.
                Assert.Equal(("DES", "CU201", "OUTX", 13.727), (c.LocationType, c.LocationCode, c.Direction, c.CheckoutLatitude));
            }
        }

        [Fact]
        public void J18_J20_TheLastDropCompletesTheShipment_ThenTheShipToIconHasNothingToDeliver()
        {
            // Argument order: driver UNLOADING, drops COMPLETE, COMPLETE, UNLOADING. Confirming
            // the last open drop completes the whole shipment.
            using var h = At("anan", 13.862, 100.514, Drops("SH24002", "UNLOADING", "COMPLETE", "COMPLETE", "UNLOADING"));
            h.Tap("OncilckShipTo");
            h.WaitPage<DeliveryConfirmGT>();
            h.Shows("tap btnConfirmDoc", T("DeliveryCompleted"));
            BackHome(h);
            Assert.Equal(T("COMPLETED"), h.Text("lblJobstatus"));
            Assert.Equal("COMPLETE/COMPLETED: COMPLETE COMPLETE COMPLETE", Statuses(h, "SH24002"));
            // With the shipment complete, the ship-to icon has nothing left to list.
            h.Shows("tap imgShipTo", T("NoItemsToDelivery"));
        }

        [Fact]
        public void J19_Signed_RecordsTheSignatureAndTheDamagedQuantity()
        {
            using var h = At("niran", 14.228, 100.579);
            h.Tap("OncilckShipTo");
            h.WaitPage<DeliveryConfirm>();
            // Opens the damage popup for the second item.
            h.Do("pick listItems 2");
            // A quantity that is not a number keeps the popup open, as the next assertion
            // requires.
            h.Type("txtDamageQtyUnit", "3x");
            h.Tap("btnOk");
            Assert.IsType<DamageDeliveryConfirm>(Assert.Single(h.Popups));
            h.Type("txtDamageQtyUnit", "3");
            h.Tap("btnOk");
            // A numeric quantity closes the damage popup.
            Assert.Empty(h.Popups);
            h.Tap("lblSig");
            h.Do("sign");
            h.Tap("btnSave");
            h.Shows("tap btnConfirm", T("DeliveryCompleted"));
            BackHome(h);
            Assert.Equal("INTRANSIT/INTRANSIT: COMPLETE INTRANSIT", Statuses(h, "SH24004"));
            lock (h.Store)
            {
                var d = h.Store.Damages.Single();
                // The damage row names the note, item 20, its material and quantity 3.
                Assert.Equal(("DN80041", 20, "SND25", 3), (d.DeliveryNo, d.ItemNo, d.MaterialCode, d.DamageQty));
                // The same quantity is written onto the note's second item.
                Assert.Equal(3, h.Store.Shipment("SH24004").DeliveryNotes[0].DeliveryItems[1].DamageQty);
                var sig = h.Store.Images.Single(i => i.Kind == "DES" && i.Key == "SH24004/CU203").Image;
                Assert.Equal("SIG", sig.ImageType);
                // The signature is stored as type SIG and begins with the first four bytes of the
                // PNG signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, sig.ImageBytes.Take(4));
            }
        }

        [Fact]
        public void J20_ShipToIcon_ListsTheDrops_AndOpensTheMapOfThePickedOne()
        {
            using var h = At("anan", 13.8, 100.6);
            h.Tap("imgShipTo");
            h.WaitFor(() => h.Popups.LastOrDefault() is SelectPointPopup, "the drops");
            Assert.Contains("Bangna Hardware", h.Screen);
            Assert.Contains("Nonthaburi Builder", h.Screen);
            // Picking the third drop opens the map page and closes the list popup.
            h.Do("pick listPoints 3");
            h.WaitPage<DeliveryNavigation>();
            Assert.Empty(h.Popups);
        }

        [Fact]
        public void J20_NoShipment_NoItemsToDelivery()
        {
            // This driver has no shipment to deliver, so the icon only shows a message.
            using var h = At("somsak", 14.529, 100.911);
            h.Shows("tap imgShipTo", T("NoItemsToDelivery"));
        }

        // Tile 3 refuses while a drop is still loading, and when the shipment shown is no longer the driver's job.
        [Theory]
        [InlineData("LOADING", "INTRANSIT", "LoadingUnCompleted")]
        [InlineData("INTRANSIT", "REJECT", "NoItemsToDelivery")]
        public void Tile3_Refuses(string drop, string shipment, string message)
        {
            // Sets the third drop and the shipment status. The cases are a drop still LOADING, and
            // a shipment REJECTed while shown.
            using var h = At("anan", 13.8, 100.6, s =>
            {
                s.Shipment("SH24002").DeliveryNotes[2].DeliveryStatus = drop;
                s.Shipment("SH24002").ShipmentStatus = shipment;
            });
            h.Shows("tap OncilckShipTo", T(message));
            h.WaitFor(() => h.Popups.Count == 0, "the toast gone");
            Assert.IsType<DriverHome>(h.Page);
            // Nothing changes on refusal. For the first case the summary stays
            // "INTRANSIT/INTRANSIT: INTRANSIT INTRANSIT LOADING".
            Assert.Equal(shipment + "/INTRANSIT: INTRANSIT INTRANSIT " + drop, Statuses(h, "SH24002"));
        }
    }
}

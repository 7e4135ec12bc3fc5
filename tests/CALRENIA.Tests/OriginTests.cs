/*
 * Drives the driver app through the origin steps and the load check against the server store,
 * checking both the screens and the stored records. Each test first builds a server state with
 * Prasit, which applies the origin steps in the order of Steps up to the requested status and then
 * runs an optional edit. Prasit then boots the app and logs in. Origin taps the home tile, and the
 * app picks the page from the shipment state: the scanner, LoadingPage, PictureConfirm or the
 * weighing ticket. Most tests end on DriverHome and compare the driver's and the shipment's
 * statuses as one pair through Status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using Phone;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using TmsServer;
using TMS.Dto;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 11: J10-J15 at the origin, issue 17: J33 the load check, with prasit (SH24001 at SP01, dock D1, weighing W2412002 of 11850 kg in).
    public class OriginTests
    {
        /// <summary>
        /// The shipment number used in every store lookup and in the image key built by Images.
        /// </summary>
        const string No = "SH24001";
        /// <summary>
        /// The order matters. Prasit turns a status into its index here, so each later status also
        /// applies every earlier step. A status not in the array gives -1, and only the ACCEPT
        /// update runs.
        /// </summary>
        static readonly string[] Steps = { "ASSIGNED", "WEIGHTIN", "LOADING", "LOADED" };

        /// <summary>
        /// Looks up localized texts, so the asserts compare against the resource string and not a
        /// literal.
        /// </summary>
        static string Common(string key) => TextResources.For("Common")[key];

        static string Scan(string key) => TextResources.For("ScanningPage")[key];

        // Prasit logged in, his shipment accepted (J34) and taken through the origin steps up to `status` by the server's rules.
        static AppHarness Prasit(string status, Action<Store> edit = null) => new AppHarness(st =>
        {
            // For example, "LOADING" gives 2, which runs the weigh-in, the WEIGHTIN update and
            // Loading, but not Loaded.
            var step = Array.IndexOf(Steps, status);
            // The same object s, with its one image, is passed again to Loaded at the LOADED step.
            var s = new ShipmentModel { ShipmentNo = No, ShipmentStatus = "ACCEPT", ImageList = new List<ImageDataModel> { new ImageDataModel { ImageName = "l.jpg" } } };
            st.UpdateStatus(s);
            // WeighIn's result gates the WEIGHTIN update. If the weigh-in is refused, the shipment
            // stays ACCEPT.
            if (step >= 1 && st.WeighIn(new WeightingModel { ShipmentNo = No, WeightingID = "W2412002" }))
                st.UpdateStatus(new ShipmentModel { ShipmentNo = No, ShipmentStatus = "WEIGHTIN" });
            if (step >= 2)
                st.Loading(new ShipmentModel { ShipmentNo = No });
            if (step >= 3)
                st.Loaded(s);
            // The edit runs after all steps, so a test can overwrite what they set. For example,
            // J12 puts the shipment back to ACCEPT after its weigh-in.
            edit?.Invoke(st);
        }).Boot().Login("prasit");

        /// <summary>
        /// Returns the driver's DeliveryStatus and the shipment's ShipmentStatus as one pair. The
        /// two can differ, as in ("WEIGHTIN", "ACCEPT").
        /// </summary>
        static (string Driver, string Shipment) Status(AppHarness h) =>
            h.Read(st => (st.Driver("1100100000037").DeliveryStatus, st.Shipment(No).ShipmentStatus));

        /// <summary>
        /// The key is "SP01/" plus the shipment number, so this counts images of the given kind
        /// stored for "SP01/SH24001" only.
        /// </summary>
        static int Images(AppHarness h, string kind) => h.Read(st => st.Images.Count(i => i.Kind == kind && i.Key == "SP01/" + No));


        static void Origin(AppHarness h) => h.Tap("OncilckShippingpoint");

        // On LoadCheck: the scanner reads the order and the pallet, the driver types the quantity.
        static void Pallet(AppHarness h, string order, string pallet, string qty)
        {
            // The order is read first, then the pallet. The scanner is opened only when its grid
            // is not already showing, so a tap cannot close a scanner left open by the previous
            // code.
            foreach (var code in new[] { order, pallet })
            {
                if (!h.Visible("gridZXing"))
                    h.TapText(Common("Scan"));
                h.Do("scan " + code);
            }
            h.Type("txtQuantities", qty);
        }

        [Fact]
        public void J10_WeighIn_ShowsTheTicket_RefreshKeepsIt_CompleteGivesWeightIn()
        {
            using var h = Prasit("ASSIGNED");
            Origin(h);
            Assert.Equal(Scan("WeighIn"), h.Text("lblJobstatus"));
            // At ASSIGNED the scanner expects WEIGHT_IN, and the ticket page shows the seeded
            // weighing and its inbound weight.
            h.Do("scan WEIGHT_IN");
            var ticket = h.WaitPage<Weighting>();
            Assert.Contains("W2412002", h.Screen);
            Assert.Contains("11850", h.Screen);
            // The refresh icon is found by its image source text, because the test uses no element
            // id for it.
            var refresh = h.All<Image>().First(i => i.Source.ToString() == "File: refresh.png");
            FormsPlatform.Tap(refresh);
            AppHarness.Settle();
            // Refreshing must keep the same page instance and its weight, not push a new ticket
            // page.
            Assert.Same(ticket, h.Page);
            Assert.Contains("11850", h.Screen);
            h.Tap("btnComplete");
            h.WaitPage<DriverHome>();
            Assert.Equal(("WEIGHTIN", "WEIGHTIN"), Status(h));
            // The weighing is linked both ways: the shipment holds the scale number and the
            // weighing holds the shipment number.
            Assert.Equal(("W2412002", No), h.Read(st => (st.Shipment(No).ScaleNo, st.Weighings.First(w => w.WeightingID == "W2412002").ShipmentNo)));
            Assert.True(h.Visible("OriginLoadDock"));
        }

        [Fact]
        public void J10_NoWeightIn_NotWeighedIn_StatusUnchanged()
        {
            // Removing the truck's weighings leaves no ticket to find. The scan is refused, and
            // the statuses stay at Prasit's step-0 values ("ASSIGNED", "ACCEPT").
            using var h = Prasit("ASSIGNED", st => st.Weighings.RemoveAll(w => w.TruckID == "70-1003"));
            Origin(h);
            h.Shows("scan WEIGHT_IN", Scan("NotWeighedIn"));
            h.WaitPage<DriverHome>();
            Assert.Equal(("ASSIGNED", "ACCEPT"), Status(h));
        }

        [Fact]
        public void ScanOutOfStep_ScanNotComplete_WithTheExpectedStep_StatusUnchanged()
        {
            using var h = Prasit("ASSIGNED");
            Origin(h);
            // WEIGHT_OUT is out of step at ASSIGNED. The refusal also names the step that was
            // expected.
            h.Shows("scan WEIGHT_OUT", Scan("ScanNotComplete"), Scan("ASSIGNED"));
            h.WaitPage<DriverHome>();
            Assert.Equal(("ASSIGNED", "ACCEPT"), Status(h));
            // The refused scan must not have linked the weighing to the shipment.
            Assert.Null(h.Read(st => st.Weighings.First(w => w.WeightingID == "W2412002").ShipmentNo));
        }

        [Fact]
        public void J11_DockAndLoadingPhoto_TheShipmentsDockPreselected_NoPhotoWithoutTheCamera_PickedDockAndPhotoStored()
        {
            // Dock ids are database ids, not positions in the list.
            using var h = Prasit("WEIGHTIN", st => st.Docks.ForEach(d => d.DockId += 40));
            Origin(h);
            h.WaitPage<LoadingPage>();
            var docks = h.Find<Picker>("pckSelectDock");
            Assert.Equal(new[] { "D1", "D2", "D3" }, docks.Items);
            // Even with the ids moved to 41–43, the shipment's dock D1 at index 0 must be the one
            // preselected.
            Assert.Equal(0, docks.SelectedIndex);
            // Confirming before any photo is taken gives a warning.
            h.Shows("tap btnConfirm", Common("Warning"), Common("PictureError"));
            h.Do("pick pckSelectDock D3");
            // PhoneAnswers is shared, so it is locked while it is changed. With the camera denied,
            // the tap must neither throw nor take a photo, so the frame stays visible.
            lock (CrossPermissions.PhoneAnswers)
                CrossPermissions.PhoneAnswers[Permission.Camera] = PermissionStatus.Denied;
            h.Tap("frameImg");
            Assert.Empty(FormsPlatform.UnhandledExceptions);
            Assert.True(h.Visible("frameImg"));
            lock (CrossPermissions.PhoneAnswers)
                CrossPermissions.PhoneAnswers.Clear();
            h.Tap("frameImg");
            Assert.False(h.Visible("frameImg"));
            h.Shows("tap btnConfirm", Common("TakePictureComplete"));
            h.WaitPage<DriverHome>();
            Assert.Equal(("LOADING", "LOADING"), Status(h));
            // The stored dock is D3, the one picked, not the preselected D1.
            Assert.Equal("D3", h.Read(st => st.Shipment(No).DockingNo));
            Assert.Equal(1, Images(h, "DOCK"));
            Assert.True(h.Visible("OriginLoading"));
        }

        [Fact]
        public void J12_DockQr_QueueRefused_ThenOurDockConfirmedRecordsTheLoading()
        {
            // Edge state: the driver weighed in while the shipment is still routed to the scanner.
            using var h = Prasit("WEIGHTIN", st => st.Shipment(No).ShipmentStatus = "ACCEPT");
            Origin(h);
            Assert.Equal(Scan("Docking"), h.Text("lblJobstatus"));
            // Scanning another dock's code is refused with NotYetQueue, and both statuses stay as
            // they were.
            h.Shows("scan LOADING-D2", Scan("NotYetQueue"));
            h.WaitPage<DriverHome>();
            Assert.Equal(("WEIGHTIN", "ACCEPT"), Status(h));
            Origin(h);
            h.Do("scan LOADING-D1");
            // Scanning our own dock D1 opens a detail popup with the shipment number, and
            // confirming it records the loading at D1.
            h.WaitFor(() => h.Popups.LastOrDefault() is Views.Popups.PopupDetail, "PopupDetail");
            Assert.Contains(No, h.Screen);
            h.Tap("btnConfirmYes");
            h.WaitPage<DriverHome>();
            Assert.Equal(("LOADING", "LOADING"), Status(h));
            Assert.Equal("D1", h.Read(st => st.Shipment(No).DockingNo));
        }

        [Fact]
        public void J13_LoadedTruckPhotos_UpToThree_GiveLoadedWithLoadingPhotos()
        {
            using var h = Prasit("LOADING");
            Origin(h);
            h.WaitPage<PictureConfirm>();
            // Confirming with no photo asks for a picture.
            h.Shows("tap btnConfirm", Common("PleaseTakePicture"));
            // Three taps take three photos. After the third the frame hides, so no fourth can be
            // taken.
            for (int i = 0; i < 3; i++)
                h.Tap("frameImg");
            Assert.False(h.Visible("frameImg"));
            h.Shows("tap btnConfirm", Common("SaveSuccessfully"));
            h.WaitPage<DriverHome>();
            Assert.Equal(("LOADED", "LOADED"), Status(h));
            Assert.Equal(3, Images(h, "LOADED"));
            // Home then points to the weigh-out step.
            Assert.Equal(TextResources.For("DriverHome")["SCANWEIGHTOUT"], h.Text("lblOriginColor"));
        }

        [Fact]
        public void J14_ScanLoaded_AsLoading_GivesLoaded()
        {
            // Edge state: the shipment is loaded with its photos while the driver is still loading.
            using var h = Prasit("LOADED", st => st.Driver("1100100000037").DeliveryStatus = "LOADING");
            Origin(h);
            Assert.IsType<ScanningPage>(h.Page);
            // The label is compared against a literal here, not a resource lookup.
            Assert.Equal("ขึ้นสินค้าเสร็จ", h.Text("lblJobstatus"));
            h.Shows("scan LOADED", Scan("SaveSuccessfully"));
            h.WaitPage<DriverHome>();
            Assert.Equal(("LOADED", "LOADED"), Status(h));
        }

        [Fact]
        public void J15_WeighOut_ShowsInAndOut_CompleteGivesIntransit()
        {
            using var h = Prasit("LOADED");
            Origin(h);
            Assert.Equal(Scan("WeighOut"), h.Text("lblJobstatus"));
            h.Do("scan WEIGHT_OUT");
            h.WaitPage<Weighting>();
            Assert.True(h.Visible("stckWeightOut"));
            // The ticket shows the weight in, the weight out and their difference: 27640 − 11850 =
            // 15790.
            foreach (var weight in new[] { "11850", "27640", "15790" })
                Assert.Contains(weight, h.Screen);
            h.Tap("btnComplete");
            h.WaitPage<DriverHome>();
            Assert.Equal(("INTRANSIT", "INTRANSIT"), Status(h));
            // Completing the weigh-out sets every delivery note to INTRANSIT and register 2 to
            // COMPLETE.
            Assert.True(h.Read(st => st.Shipment(No).DeliveryNotes.All(d => d.DeliveryStatus == "INTRANSIT") && st.Register(2).RegisterStatus == "COMPLETE"));
            Assert.True(h.Visible("DestinationColor"));
        }

        [Fact]
        public void J33_TwoOrdersTwoPallets_SignedSummary_PalletsAndSignatureSaved()
        {
            using var h = Prasit("LOADING");
            // The load check is opened from its own home tile at LOADING, not through Origin.
            h.Tap("OncilckLoadCheck");
            h.WaitPage<LoadCheck>();
            Pallet(h, "OM2412011", "P-0001", "150");
            h.Tap("btnNext");
            Pallet(h, "SO2412012", "P-0002", "120");
            h.Tap("btnComplete");
            h.WaitPage<SummaryOrder>();
            // The summary's first four labels, in order: total quantity 150 + 120 = 270, and the
            // pallet count 2.
            Assert.Equal(new[] { Common("LoadQty"), "270", Common("PalletNO"), "2" }, h.All<Label>().Take(4).Select(l => l.Text));
            // Saving before any signature fails.
            h.Shows("tap btnSave", Common("SaveNotSuccessfully"));
            h.Tap("stackSig");
            h.Do("sign");
            h.Tap("btnSave");
            h.Shows("tap btnSave", Common("SaveSuccessfully"));
            h.WaitPage<DriverHome>();
            // The pallets are stored in the order they were entered, each with its order, pallet
            // number and quantity.
            Assert.Equal(new[] { ("OM2412011", "P-0001", 150), ("SO2412012", "P-0002", 120) }, h.Read(st => st.LoadedPallets.Select(p => (p.OrderId, p.PalletNo, p.LoadQty)).ToArray()));
            Assert.True(h.Read(st => st.HasImages("PALLET-SIG", No)));
        }

        [Fact]
        public void J33_UnknownOrder_MissingOrBadField_RepeatedPallet_AreRefused()
        {
            // Orders are checked against the shipment when its first order is not an OM order.
            using var h = Prasit("LOADING", st => st.Shipment(No).DeliveryNotes.Reverse());
            h.Tap("OncilckLoadCheck");
            h.WaitPage<LoadCheck>();
            h.TapText(Common("Scan"));
            h.Do("scan SO2412012");
            // The field is cleared after the first scan, so the next scan fills an empty field.
            h.Type("txtSaleOrderNO", "");
            if (!h.Visible("gridZXing"))
                h.TapText(Common("Scan"));
            // An order not in the shipment is refused, and the field is left empty.
            h.Shows("scan SO9999999", Common("NotFoundOrder"));
            Assert.Equal("", h.Text("txtSaleOrderNO"));
            // Next with no order gives the Information warning.
            h.Shows("tap btnNext", Common("Information"));
            Pallet(h, "SO2412012", "P-0001", "100");
            h.Tap("btnNext");
            Pallet(h, "OM2412011", "P-0001", "50");
            // Pallet P-0001 is already used by the first order, so it is refused for the second.
            h.Shows("tap btnNext", Common("WarningPallet"));
            h.Type("txtPalletNo", "P-0002");
            // An empty quantity and then "5x" are both refused with Information.
            h.Type("txtQuantities", "");
            h.Shows("tap btnNext", Common("Information"));
            h.Type("txtQuantities", "5x");
            h.Shows("tap btnNext", Common("Information"));
            // A typed unknown order is also checked at Complete. The page stays on LoadCheck
            // without an unhandled exception.
            h.Type("txtSaleOrderNO", "SO9999999");
            h.Type("txtQuantities", "5");
            h.Shows("tap btnComplete", Common("NotFoundOrder"));
            Assert.Empty(FormsPlatform.UnhandledExceptions);
            Assert.IsType<LoadCheck>(h.Page);
            // Only the first, valid pallet is kept in the view model.
            Assert.Equal(new[] { "SO2412012" }, h.Page.BindingContext is LoadCheckViewModel vm ? vm.Pallets.Select(p => p.OrderId) : null);
        }
    }
}

/*
 * Tests the return trip from the home screen: the first weighing, the return lines with a
 * signature, and the final weighing. One driver returns pallets and another returns goods.
 * Registered seeds the server store for the later steps, and Open walks from home to the chosen
 * tile of the chosen return kind. Each test checks the home label and then reads the register, the
 * driver status and the single return record through Server.
 */
using System.Linq;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using Phone;
using TMS.Dto;
using TmsServer;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 14: J29-J32, a return trip from the home screen: first weighing, return pallets or goods, final weighing.
    public class ReturnTripTests
    {
        /// <summary>
        /// The citizen ids of the two drivers used for server lookups. The first runs the pallet
        /// trip, the second the goods trip.
        /// </summary>
        const string Boonmee = "1100100000079", Kittisak = "1100100000087";

        static string T(string key) => TextResources.For("Common")[key];

        static string Home(string key) => TextResources.For("DriverHome")[key];


        // The trip as J29 leaves it (registered by its first weighing), and as J30/J31 leave it (returns unloaded).
        static void Registered(Store s, string cid, string type, string scaleNo, double weight, bool unloaded = false)
        {
            // Registers the trip's first weighing at SP02 with the given type, scale number and
            // weight.
            s.CheckIn(cid, "SP02", type, scaleNo, weight);
            // When unloaded, one return is stored with a pallet line and a goods line. The flag is
            // true for PALLET, and the trip's driver is passed in.
            if (unloaded)
                s.Returned(new ReturnResult { Pallets = { new PalletItemModel() }, Returns = { new ReturnItemModel() } }, type == "PALLET", s.Driver(cid));
        }

        // Home -> PalletProduct -> ReturnPalletProduct of the kind (OncilckPallet | OncilckProduct) -> its tile.
        static void Open(AppHarness h, string kind, string tile)
        {
            h.Tap("OncilckReturn");
            h.WaitPage<PalletProduct>();
            h.Tap(kind);
            h.WaitPage<ReturnPalletProduct>();
            h.Tap(tile);
        }

        static void Sign(AppHarness h, bool draw = true)
        {
            // With draw false the signature pad is opened and saved blank, which the warning test
            // relies on.
            h.Tap("lblSig");
            if (draw)
                h.Do("sign");
            h.TapText(T("Save"));
        }

        static void ToHome(AppHarness h, string command, string text)
        {
            h.Shows(command, text);
            h.WaitPage<DriverHome>();
        }

        /// <summary>
        /// Reads the driver's latest register, the driver status and the only return. The return is
        /// null when none is stored, and SingleOrDefault throws if there are two.
        /// </summary>
        static (RegisterModel Register, string Status, ReturnResult Returned) Server(AppHarness h, string cid) =>
            h.Read(s => (s.Registers.Last(r => r.CitizenId == cid), s.Driver(cid).DeliveryStatus, s.Returns.SingleOrDefault()));

        [Fact]
        public void J29_FirstWeighing_NeedsAPhoto_ThenRegistersThePalletReturn()
        {
            using var h = new AppHarness().Boot().Login("boonmee");
            Open(h, "OncilckPallet", "OncilckWeightOut");
            h.WaitPage<WeightingProduct>();
            Assert.Contains("W2412011", h.Screen);
            // Completing the first weighing before a photo is refused.
            h.Shows("tap btnComplete", T("TakePicturesBefore"));
            h.TapText(T("TakePicture"));
            ToHome(h, "tap btnComplete", T("RegisterComplete"));
            Assert.Equal(Home("PALLET"), h.Text("lblJobstatus"));
            var (r, status, _) = Server(h, Boonmee);
            // The new register carries the type PALLET, the scale W2412011 and the weight in
            // 12600, and the driver also moves to PALLET.
            Assert.Equal(("PALLET", "PALLET", "W2412011", 12600.0, "PALLET"), (r.RegisterType, r.RegisterStatus, r.ScaleNo, r.WeightIn, status));
            // The check-in photo is keyed by the new register's id.
            lock (h.Store)
                Assert.Single(h.Store.Images, i => i.Kind == "CHECKIN" && i.Key == r.Id.ToString());
        }

        [Fact]
        public void J31_PalletLinesAndSignature_AreRecorded_AndThePalletsUnload()
        {
            using var h = new AppHarness(s => Registered(s, Boonmee, "PALLET", "W2412011", 12600)).Boot().Login("boonmee");
            Open(h, "OncilckPallet", "OncilckProductPallet");
            h.WaitPage<ReturnPallet>();
            h.TapText(T("PalletNumber"));
            // The scanned code becomes the return's reference number.
            h.Do("scan PL-0001");
            // Picking 1 and 2 on the first and third rows gives the lines WOOD 12 and PLASTIC 3
            // asserted below.
            h.Do("pick selectTypePallet1 1");
            h.Type("txtTypePalletQTY1", "12");
            h.Do("pick selectTypePallet3 2");
            h.Type("txtTypePalletQTY3", "3");
            Sign(h);
            ToHome(h, "tap btnComplete", T("PalletComplete"));
            Assert.Equal(Home("UNLOADINGPALLET"), h.Text("lblJobstatus"));
            var (r, status, b) = Server(h, Boonmee);
            Assert.Equal(("UNLOADINGPALLET", "UNLOADINGPALLET", r.Id, "PL-0001"), (r.RegisterStatus, status, b.RegisterId, b.ReferenceNo));
            Assert.Equal("WOOD 12, PLASTIC 3", string.Join(", ", b.Pallets.Select(p => p.PalletType + " " + p.Quantity)));
            Assert.Equal("SIG", Assert.Single(b.ImageList).ImageType);
        }

        [Fact]
        public void J31_NoSignature_ABlankOne_OrNoQuantity_GiveWarningReturn_BackLeavesOnlyThisPage()
        {
            using var h = new AppHarness(s => Registered(s, Boonmee, "PALLET", "W2412011", 12600)).Boot().Login("boonmee");
            Open(h, "OncilckPallet", "OncilckProductPallet");
            h.WaitPage<ReturnPallet>();
            h.Type("txtPalletNubmer", "PL-0001");
            h.Do("pick selectTypePallet1 1");
            h.Type("txtTypePalletQTY1", "12");
            // Three refusals with WarningReturn follow: no signature, then a blank one, then the
            // quantity ".".
            h.Shows("tap btnComplete", T("WarningReturn"));
            Sign(h, false);
            h.Shows("tap btnComplete", T("WarningReturn"));
            h.Type("txtTypePalletQTY1", ".");
            Sign(h);
            h.Shows("tap btnComplete", T("WarningReturn"));
            Assert.Empty(FormsPlatform.UnhandledExceptions);
            Assert.IsType<ReturnPallet>(h.Page);
            // Nothing reaches the server: the driver stays PALLET and no return is stored.
            Assert.Equal(("PALLET", null), (Server(h, Boonmee).Status, Server(h, Boonmee).Returned));
            // Back leaves only this page and lands on the kind's tile page.
            h.Do("back");
            Assert.IsType<ReturnPalletProduct>(h.Page);
        }

        [Fact]
        public void J30_GoodsLinesAndSignature_AreRecorded_AndTheGoodsUnload()
        {
            using var h = new AppHarness(s => Registered(s, Kittisak, "RETURN", "W2412012", 15420)).Boot().Login("kittisak");
            Open(h, "OncilckProduct", "OncilckProductPallet");
            h.WaitPage<ReturnProduct>();
            h.Type("txtProductNubmer", "5500123");
            h.Type("txtSkuNumber", "SKU-A");
            h.Type("txtProductQTY", "4");
            // Next adds the SKU-A line. SKU-B is left in the fields, and Complete still records it
            // as the second line.
            h.Tap("btnNext");
            h.Type("txtSkuNumber", "SKU-B");
            h.Type("txtProductQTY", "2");
            Sign(h);
            ToHome(h, "tap btnComplete", T("ProductComplete"));
            Assert.Equal(Home("UNLOADINGRETURN"), h.Text("lblJobstatus"));
            var (r, status, b) = Server(h, Kittisak);
            Assert.Equal(("UNLOADINGRETURN", "UNLOADINGRETURN", r.Id, "5500123"), (r.RegisterStatus, status, b.RegisterId, b.ReferenceNo));
            Assert.Equal("SKU-A 4, SKU-B 2", string.Join(", ", b.Returns.Select(p => p.MaterialCode + " " + p.Quantity)));
            Assert.Single(b.ImageList);
        }

        [Fact]
        public void J30_ARepeatedSku_OrABadQuantity_IsWarnedOf_AndNotAdded()
        {
            using var h = new AppHarness(s => Registered(s, Kittisak, "RETURN", "W2412012", 15420)).Boot().Login("kittisak");
            Open(h, "OncilckProduct", "OncilckProductPallet");
            h.WaitPage<ReturnProduct>();
            h.Type("txtProductNubmer", "5500123");
            h.Type("txtSkuNumber", "SKU-A");
            h.Type("txtProductQTY", "4");
            h.Tap("btnNext");
            // A repeated SKU is refused with WarningProduct, and "2x" is refused with
            // WarningReturn.
            h.Type("txtSkuNumber", "SKU-A");
            h.Type("txtProductQTY", "1");
            h.Shows("tap btnNext", T("WarningProduct"));
            h.Type("txtSkuNumber", "SKU-B");
            h.Type("txtProductQTY", "2x");
            h.Shows("tap btnNext", T("WarningReturn"));
            Assert.Empty(FormsPlatform.UnhandledExceptions);
            // The list is read on the UI thread. Only the first SKU-A line with quantity 4 is
            // there.
            var rows = FormsPlatform.Run(() => h.Find<ListView>("stackSumProduct").ItemsSource.Cast<ReturnItemModel>().ToList());
            Assert.Equal(4, Assert.Single(rows).Quantity);
        }

        [Fact]
        public void J32_FinalWeighing_CompletesThePalletReturn()
        {
            using var h = new AppHarness(s => Registered(s, Boonmee, "PALLET", "W2412011", 12600, true)).Boot().Login("boonmee");
            Open(h, "OncilckPallet", "OncilckWeightIn");
            h.WaitPage<WeightingProduct>();
            // The final weighing shows 11380, which is stored as the weight out when the register
            // completes.
            Assert.Contains("11380", h.Screen);
            ToHome(h, "tap btnComplete", T("CompletePallet"));
            Assert.Equal(Home("AVAILABLE"), h.Text("lblJobstatus"));
            var (r, status, _) = Server(h, Boonmee);
            Assert.Equal(("COMPLETE", 11380.0, "AVAILABLE"), (r.RegisterStatus, r.WeightOut, status));
        }

        [Fact]
        public void J32_EndJobAfterTheGoods_CompletesThem_AndGoesOnToThePalletsFirstWeighing()
        {
            using var h = new AppHarness(s => Registered(s, Kittisak, "RETURN", "W2412012", 15420, true)).Boot().Login("kittisak");
            Open(h, "OncilckProduct", "OncilckWeightIn");
            h.WaitPage<WeightingProduct>();
            // The goods register is taken before the pallet register is added. After that,
            // Server's Registers.Last would return the new pallet register.
            var goods = Server(h, Kittisak).Register;
            h.Shows("tap btnEndJob", T("CompleteProduct"));
            h.WaitPage<ReturnPalletProduct>();
            // Ending the job completes the goods register with the weight out 9860 and frees the
            // driver.
            Assert.Equal(("COMPLETE", 9860.0, "AVAILABLE"), (goods.RegisterStatus, goods.WeightOut, Server(h, Kittisak).Status));
            h.Tap("OncilckWeightOut");
            h.WaitPage<WeightingProduct>();
            h.TapText(T("TakePicture"));
            ToHome(h, "tap btnComplete", T("RegisterComplete"));
            var (r, status, _) = Server(h, Kittisak);
            // The pallet register starts from the goods' final weight, 9860, on the next scale
            // W2412013.
            Assert.Equal(("PALLET", "W2412013", 9860.0, "PALLET"), (r.RegisterType, r.ScaleNo, r.WeightIn, status));
        }
    }
}

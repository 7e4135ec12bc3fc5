/*
 * Exercises the jobs reached from the driver's home page besides check-in and delivery. These are
 * product detail, accepting a shipment through the truck checklist, reporting an abnormality,
 * day-off requests, the profile, the SDCR and Q&A web pages, and back navigation. Each test starts
 * its own AppHarness and taps through the pages. It then asserts on the screen dump, popups or
 * view models, and on the server's Store through Read, which locks it. CheckList shares the path
 * up to the checklist's confirm for the acceptance tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using CALRENIA.ViewModels;
using CALRENIA.Views;
using CALRENIA.Views.Popups;
using Phone;
using TMS.Dto;
using Xamarin.Forms;
using Xunit;

namespace CALRENIA.Tests
{
    // Issue 13: J21 product detail, J34 accepting the shipment (J35 from the shipment list), J22 abnormality, J23 day off, J24 profile, J25 SDCR, J26 Q&A.
    public class HomeSideJobsTests
    {
        /// <summary>
        /// Texts shared across pages, looked up as the app shows them.
        /// </summary>
        static string Common(string key) => TextResources.For("Common")[key];

        static string Home(string key) => TextResources.For("DriverHome")[key];

        // Prasit's SH24001 (ASSIGN): the delivery notes, Accept, the checklist ticked but `unticked` items.
        static AppHarness CheckList(int unticked, bool fromList = false)
        {
            // The returned harness is owned by the caller, who disposes it with `using`.
            var h = new AppHarness().Boot().Login("prasit");
            if (fromList)
            {
                h.Tap("stackStatus");
                h.WaitPage<Shipment>();
                // Before accepting, the shipment list shows no active shipment, and SH24001 is the
                // only queued one.
                Assert.False(h.Visible("stkActive"));
                Assert.Equal("SH24001", Assert.Single(h.Find<ListView>("tblQueueShipments").ItemsSource.Cast<ShipmentModel>()).ShipmentNo);
                h.TapText(Common("ShipmentDetailButton"));
            }
            else
                h.Tap("OncilckDetailProduct");
            h.WaitPage<DeliveryNote>();
            Assert.True(h.Visible("btnAccept"));
            h.Tap("btnAccept");
            h.WaitPage<TruckCheckList>();
            // The check-all box is left out, so the list holds exactly the eight item boxes.
            var boxes = h.All<CheckBox>().Where(c => c.StyleId != "checkAllDefaultList").ToList();
            Assert.Equal(8, boxes.Count);
            // Ticks every box but the first `unticked` ones. With 0, all eight are ticked; with 1,
            // the first stays empty.
            boxes.Skip(unticked).ToList().ForEach(b => FormsPlatform.Check(b, true));
            h.Tap("btnConfirm");
            return h;
        }

        [Fact]
        public void J21_ProductDetail_OneRowPerNote_TappingARowShowsItsItems()
        {
            using var h = new AppHarness().Boot().Login("anan");
            h.Tap("OncilckDetailProduct");
            h.WaitPage<DeliveryNote>();
            foreach (var text in new[] { "DN80021", "Bangna Hardware", "45 Bangna-Trad Rd, Bangkok", "Rangsit Home Mart", "Nonthaburi Builder", "Saraburi Plant", "99 Mittraphap Rd, Kaeng Khoi, Saraburi" })
                Assert.Contains(text, h.Screen);
            // One cell per delivery note on the first list: three for this shipment.
            Assert.Equal(3, FormsPlatform.Run(() => h.All<ListView>()[0].Cells.Count));
            Assert.DoesNotContain("Fine sand 25 kg", h.Screen);
            Assert.False(h.Visible("stkAcceptShipment"));
            // A row pick shows that row's items only. The first pick shows the sand line and its
            // 60.0; the second replaces it with the mortar line.
            h.Do("pick 1 3");
            Assert.Contains("Fine sand 25 kg", h.Screen);
            Assert.Contains("Label: 60.0", h.Screen);
            Assert.DoesNotContain("Tile mortar 40 kg", h.Screen);
            h.Do("pick 1 2");
            Assert.Contains("Tile mortar 40 kg", h.Screen);
            Assert.DoesNotContain("Fine sand 25 kg", h.Screen);
        }

        [Fact]
        public void J34_EveryItemTicked_ConfirmYes_AcceptsTheShipment()
        {
            using var h = CheckList(0);
            // With every item ticked, Confirm asks through a single ConfirmPallet popup.
            Assert.IsType<ConfirmPallet>(Assert.Single(h.Popups));
            Assert.Contains(Common("ConfirmAcceptShipment"), h.Screen);
            h.Tap("btnConfirmYes");
            h.WaitPage<DriverHome>();
            Assert.Equal("ACCEPT", h.Read(st => st.Shipment("SH24001").ShipmentStatus));
            h.Tap("OncilckDetailProduct");
            h.WaitPage<DeliveryNote>();
            // Once accepted, the detail page no longer offers the accept area.
            Assert.False(h.Visible("stkAcceptShipment"));
        }

        [Fact]
        public void J35_ShipmentList_AcceptedFromTheList_ElseTheActiveShipment()
        {
            // The first harness is disposed before the second starts, since the UI thread,
            // Application.Current and the popup stack are process-wide.
            using (var h = CheckList(0, fromList: true))
            {
                h.Tap("btnConfirmYes");
                h.WaitPage<DriverHome>();
                Assert.Equal("ACCEPT", h.Read(st => st.Shipment("SH24001").ShipmentStatus));
            }
            using var anan = new AppHarness().Boot().Login("anan");
            anan.Tap("stackStatus");
            // A BindingContext of another type gives null, which fails the comparison.
            Assert.Equal("SH24002", anan.WaitPage<Shipment>().BindingContext is ShipmentViewModel vm ? vm.ActiveShipment.ShipmentNo : null);
            Assert.True(anan.Visible("stkActive"));
        }

        [Fact]
        public void J34_AnItemUnticked_PleaseSelectAll_NothingAccepted()
        {
            using var h = CheckList(1);
            // One box left unticked gives a single ConfirmPopup with PleaseSelectAll, and the
            // status stays ASSIGN.
            Assert.IsType<ConfirmPopup>(Assert.Single(h.Popups));
            Assert.Contains(Common("PleaseSelectAll"), h.Screen);
            h.TapText(Common("OK"));
            Assert.IsType<TruckCheckList>(h.Page);
            Assert.Equal("ASSIGN", h.Read(st => st.Shipment("SH24001").ShipmentStatus));
        }

        [Fact]
        public void J22_CauseRemarkAndPhoto_CaseRecorded_DeletedPhotoLeftOut()
        {
            using var h = new AppHarness().Boot().Login("prasit");
            h.TapText(Home("Abnormality"));
            h.WaitPage<Abnormality>();
            h.Do("pick pckSelectCause รถเสีย");
            h.Type("RemarkEditor", "Flat tyre on Route 1");
            // Two pictures are taken, with the camera file set between them, and one is deleted.
            // Only one image, holding the file's text, may reach the server.
            var file = Path.Combine(Path.GetTempPath(), "calrenia-abnormal.jpg");
            File.WriteAllText(file, "tyre");
            h.TapText(Common("TakePicture"));
            h.Do("photo " + file);
            h.TapText(Common("TakePicture"));
            h.TapText("X");
            h.Answer(Common("Delete"));
            h.Shows("tap btnConfirm", Common("SaveSuccessful"));
            h.WaitPage<DriverHome>();
            var c = h.Read(st => Assert.Single(st.Abnormals));
            // The stored case carries the picked reason code, the remark, and the driver, truck
            // and shipment of the logged-in user.
            Assert.Equal(("AB002", "Flat tyre on Route 1", "DRV003", "70-1003", "SH24001"), (c.ReasonCode, c.RemarkText, c.DriverLecense, c.TruckLicense, c.ShipmentNo));
            Assert.Equal("tyre", Encoding.ASCII.GetString(Assert.Single(c.ImageList).ImageByte));
        }

        [Fact]
        public void J22_NoPhoto_SaveNotSuccessful_NothingRecorded()
        {
            using var h = new AppHarness().Boot().Login("prasit");
            h.TapText(Home("Abnormality"));
            h.WaitPage<Abnormality>();
            h.Do("pick pckSelectCause อุบัติเหตุ");
            h.Shows("tap btnConfirm", Common("SaveNotSuccessful"));
            h.WaitFor(() => h.Popups.Count == 0, "the toast gone");
            Assert.IsType<Abnormality>(h.Page);
            // Saving without a photo records no case at all.
            Assert.Empty(h.Read(st => st.Abnormals));
        }

        [Fact]
        public void J23_DayOff_ListedRequestedAndCancelled_NoReasonRefused()
        {
            using var h = new AppHarness().Boot().Login("somchai");
            h.TapText(Home("DayOff"));
            h.WaitPage<DriverDayOff>();
            Assert.Contains("Label: Annual leave", h.Screen);
            // Rows counts the list cells on the page; Count counts this citizen's day-off rows on
            // the server.
            int Rows() => FormsPlatform.Run(() => h.All<ListView>()[0].Cells.Count);
            int Count() => h.Read(st => st.DayOffs.Count(x => x.CitizenId == "1100100000011"));
            // Saving with no reason is refused, leaving only the one seeded request.
            h.Shows("tap btnSave", Common("PleaseSelectAll"));
            Assert.Equal(1, Count());
            FormsPlatform.Pick(h.All<Picker>()[0], "Sick leave");
            // The two date pickers get dates two and three days ahead, in yyyy-MM-dd, matching the
            // stored start and end checked below.
            h.Do("pick 4 " + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd"));
            h.Do("pick 6 " + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"));
            h.Shows("tap btnSave", Common("SaveSuccessfully"));
            var added = h.Read(st => st.DayOffs.Single(x => x.ReasonCode == "DO01"));
            Assert.Equal((DateTime.Today.AddDays(2), DateTime.Today.AddDays(3), "1100100000011"), (added.StartDate, added.EndDate, added.CitizenId));
            // The list refreshes after saving; waiting for the new row avoids counting before it
            // is shown.
            h.WaitFor(() => h.Screen.Contains("Label: Sick leave") && h.Popups.Count == 0, "the new request listed");
            Assert.Equal(2, Rows());
            // Cancels the first listed request; the seeded DO03 request is the one kept.
            h.Do("pick 8 1");
            h.Answer(Common("Delete"));
            Assert.Equal(1, Count());
            Assert.Equal("DO03", h.Read(st => st.DayOffs.Single(x => x.CitizenId == "1100100000011").ReasonCode));
            Assert.Equal(1, Rows());
            Assert.DoesNotContain("Label: Sick leave", h.Screen);
        }

        [Fact]
        public async Task J24_Profile_ShowsTheLoggedInDriver()
        {
            // Arbitrary bytes stored as the user's picture; the profile image must stream back
            // exactly these bytes.
            var picture = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
            using var h = new AppHarness(st => st.Users.First(u => u.UserName == "prasit").Picture = picture).Boot().Login("prasit");
            h.Tap("imgProfileUser");
            h.WaitPage<DriverProfile>();
            foreach (var text in new[] { "Prasit Wongsa", "1100100000037", "70-1003", "C100", Common("Carrier") })
                Assert.Contains("Label: " + text, h.Screen);
            var source = Assert.IsType<StreamImageSource>(h.All<Image>()[0].Source);
            var shown = new MemoryStream();
            (await source.Stream(default)).CopyTo(shown);
            Assert.Equal(picture, shown.ToArray());
        }

        [Fact]
        public void J25_J26_SdcrAndQaBoard_OpenTheirAddresses()
        {
            // The id's base64 has a '+', which a query string must carry escaped.
            using var h = new AppHarness(st => st.User("prasit").Password = "~1234").Boot().Login("prasit", "~1234");
            // The expected id is the base64 of "citizen id|password".
            var id = Convert.ToBase64String(Encoding.ASCII.GetBytes("1100100000037|~1234"));
            // The web pages live under "../epod/", resolved against the API address.
            var web = new Uri(new Uri(h.Api), "../epod/").AbsoluteUri;
            h.Tap("OncilckSDCR");
            Assert.StartsWith(web + "SDCR/Index?id=", Handset.Browser);
            // ParseQueryString unescapes the query, so the decoded id must equal the raw base64,
            // '+' included.
            Assert.Equal(id, HttpUtility.ParseQueryString(new Uri(Handset.Browser).Query)["id"]);
            h.Do("back");
            // The Q&A icon has no name, so it is found by its image source.
            FormsPlatform.Tap(h.All<Image>().First(i => i.Source.ToString() == "File: ChatBot.png"));
            h.WaitPage<ChatBot>();
            var chat = h.Find<WebView>("webView").Source.ToString();
            Assert.StartsWith(web + "QABoard/Index?id=", chat);
            Assert.Equal(id, HttpUtility.ParseQueryString(new Uri(chat).Query)["id"]);
        }

        [Fact]
        public void Back_ClosesOnlyTheShownPage()
        {
            using var h = new AppHarness().Boot().Login("prasit");
            h.Tap("stackStatus");
            h.WaitPage<Shipment>();
            h.TapText(Common("ShipmentDetailButton"));
            h.WaitPage<DeliveryNote>();
            h.Tap("btnAccept");
            h.WaitPage<TruckCheckList>();
            // Each back pops one page only, in reverse order of opening, down to home.
            foreach (var page in new[] { typeof(DeliveryNote), typeof(Shipment), typeof(DriverHome) })
            {
                h.Do("back");
                Assert.IsType(page, h.Page);
            }
        }
    }
}

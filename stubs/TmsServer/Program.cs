// Stands in for the TMS back end behind Settings.BaseURL: the REST API that the app's services call, under /api/,
// on 127.0.0.1 (port: --port N, --urls URL or env TMS_PORT; default 5080; seed: --seed FILE or env TMS_SEED, default
// seed.json beside the program; env TMS_APP_VERSION overrides the seeded app version). State lives in memory (Store.cs)
// and every answer is computed from it. Routes chosen for the service classes missing from the first commit:
//   POST Pallet/PalletItem (PalletViewModel -> bool), POST Safety/SaveTruckCheckList (SafetyCheckedModel -> bool),
//   GET Safety/GetCheckList (-> List<SafetyModel>). Authorize/GetUserInfo is a POST: the login's credentials come in its body.
using System.Globalization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMS.Dto;

namespace TmsServer
{
    public class Call
    {
        public Store S;
        public string Body, Rest;
        public UserLoginModel User;
        public MstDriverModel Me => S.DriverOf(User);
        public T B<T>() where T : new() => JsonConvert.DeserializeObject<T>(Body) ?? new T();
        public string[] P(int n) => Pad(Rest.Split('/'), n);
        // encodeUri token: base64 of iso-8859-1 "a|b|c", taken as the whole rest of the path
        public string[] Tok(int n)
        {
            string s;
            try { s = System.Text.Encoding.Latin1.GetString(Convert.FromBase64String(Uri.UnescapeDataString(Rest))); } catch { s = ""; }
            return Pad(s.Split('|'), n);
        }
        static string[] Pad(string[] a, int n) => Enumerable.Range(0, n).Select(i => i < a.Length ? a[i] : "").ToArray();
        public static double Num(string s) =>
            double.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
    }

    public static class TmsHost
    {
        public static void Main(string[] args)
        {
            string Arg(string n) { var i = Array.IndexOf(args, n); return i >= 0 && i + 1 < args.Length ? args[i + 1] : null; }
            var url = Arg("--urls") ?? "http://127.0.0.1:" + (Arg("--port") ?? Environment.GetEnvironmentVariable("TMS_PORT") ?? "5080");
            Start(url, Arg("--seed") ?? Environment.GetEnvironmentVariable("TMS_SEED")).WaitForShutdown();
        }

        // For tests: port 0 picks a free port; Address(app) gives the BaseURL, StoreOf(app) the state.
        public static WebApplication Start(int port, string seedPath = null) => Start("http://127.0.0.1:" + port, seedPath);

        public static string Address(WebApplication app) =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/api/";

        public static Store StoreOf(WebApplication app) => app.Services.GetRequiredService<Store>();

        public static void Stop(WebApplication app)
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        static WebApplication Start(string url, string seedPath)
        {
            var st = Store.Load(seedPath ?? Path.Combine(Path.GetDirectoryName(typeof(TmsHost).Assembly.Location), "seed.json"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.AddSingleton(st);
            var app = builder.Build();
            Routes(app, st);
            app.StartAsync().GetAwaiter().GetResult();
            Console.WriteLine("TMS server listening on " + Address(app));
            return app;
        }

        static void Routes(WebApplication app, Store st)
        {
            void Map(string verb, string route, Func<Call, object> f)
            {
                app.MapMethods("/api/" + route + "/{**rest}", new[] { verb }, async (HttpContext c, string rest) =>
                {
                    var body = await new StreamReader(c.Request.Body).ReadToEndAsync();
                    var auth = c.Request.Headers.Authorization.ToString();
                    var token = auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : "";
                    string json;
                    lock (st)
                    {
                        var call = new Call { S = st, Body = body, Rest = rest ?? "", User = st.Users.FirstOrDefault(u => token != "" && u.BearerToken == token) };
                        json = JsonConvert.SerializeObject(f(call));
                        st.Weighbridge();
                    }
                    return Results.Content(json, "application/json");
                });
            }

            // Authorize / Admin
            Map("GET", "Authorize/GetAppVersion", c => st.AppVersion);
            Map("POST", "Authorize/GetUserInfo", c =>
            {
                var b = c.B<UserLoginModel>();
                var u = st.User(b.UserName);
                return u != null && u.Password == b.Password ? st.Login(u, b.DeviceID) : new UserLoginModel { UserName = b.UserName };
            });
            Map("POST", "Authorize/UpdateUserInfo", c =>
            {
                var b = c.B<UserLoginModel>();
                var u = st.User(b.UserName);
                if (u == null) return false;
                u.FullName = b.FullName ?? u.FullName;
                u.EMail = b.EMail ?? u.EMail;
                u.MobileNo = b.MobileNo ?? u.MobileNo;
                u.Telephone = b.Telephone ?? u.Telephone;
                u.Language = b.Language ?? u.Language;
                u.Picture = b.Picture ?? u.Picture;
                u.Password = string.IsNullOrEmpty(b.Password) ? u.Password : b.Password;
                return true;
            });
            Map("PUT", "Admin/RegisterDevice", c =>
            {
                var b = c.B<JObject>();
                var u = st.User((string)b["LoginName"]);
                if (u == null) return false;
                u.DeviceID = (string)b["DeviceID"];
                return true;
            });

            // Incidents
            Map("POST", "Abnormal/Create", c =>
            {
                var b = c.B<AbnormalModel>();
                var d = st.Drivers.FirstOrDefault(x => x.DriverCode == b.DriverLecense || x.CitizenId == b.DriverLecense) ?? c.Me;
                if (d == null || string.IsNullOrEmpty(b.ReasonCode) || b.ImageList == null || b.ImageList.Count == 0) return false;
                b.CaseNo = st.Abnormals.Count + 1;
                b.ShipmentNo ??= st.Active(d.CitizenId)?.ShipmentNo;
                b.TruckLicense ??= d.TruckLicense;
                b.CreatedDate = DateTime.Now;
                b.CreatedUser = c.User?.UserName;
                st.Abnormals.Add(b);
                return true;
            });
            Map("POST", "Delivery/DamageItem", c =>
            {
                var b = c.B<DeliveryItemModel>();
                if (b.ShipmentNo == null && b.DeliveryNo == null) return false;
                Func<DeliveryItemModel, bool> same = i => b.ItemNo != 0 ? i.ItemNo == b.ItemNo : i.MaterialCode == b.MaterialCode;
                var dn = st.Shipments.SelectMany(s => s.DeliveryNotes).FirstOrDefault(n => (b.DeliveryNo == null || n.DeliveryNo == b.DeliveryNo)
                    && (b.ShipmentNo == null || n.ShipmentNo == b.ShipmentNo) && n.DeliveryItems.Any(same));
                if (dn == null || b.DamageQty < 0) return false;
                var it = dn.DeliveryItems.First(same);
                it.DamageQty = b.DamageQty;
                it.DamageUnit = b.DamageUnit ?? it.QtyUnit;
                dn.Damage = dn.DeliveryItems.Sum(i => i.DamageQty);
                st.Damages.Add(b);
                return true;
            });

            // Register: check-in, queue, day off, return trips
            Map("GET", "Register/GetDriverInfo", c =>
            {
                var t = c.Tok(2);
                var d = st.Driver(t[0]);
                if (d == null) return new RegisterViewModel();
                var regs = st.Registers.Where(r => r.CitizenId == d.CitizenId).ToList();
                return new RegisterViewModel { Driver = d, Registers = regs, isRegistered = regs.Any(r => r.RegisterStatus != "COMPLETE" && r.ShippingCode == t[1]) };
            });
            Map("POST", "Register/LoadDriverDayOff", c =>
            {
                var b = c.B<DriverDayOffSearchModel>();
                return st.DayOffs.Where(x => x.CitizenId == b.CitizenId && (b.StartDate == default || x.EndDate >= b.StartDate.Date)
                    && (b.EndDate == default || x.StartDate <= b.EndDate)).OrderBy(x => x.StartDate).ToList();
            });
            Map("POST", "Register/DriverDayOff", c => st.AddDayOff(c.B<DriverDayOffModel>()));
            Map("POST", "Register/DeleteDriverDayOff", c =>
                c.B<List<DriverDayOffModel>>().Sum(x => st.DayOffs.RemoveAll(o => o.CitizenId == x.CitizenId
                    && (x.StartDate != default ? o.StartDate.Date == x.StartDate.Date : o.OffDate == x.OffDate))) > 0);
            Map("GET", "Register/GetShippingPoint", c => st.ShippingPoints);
            Map("POST", "Register/ReturnMobileCheckIn", c =>
            {
                var b = c.B<WeightingModel>();
                return st.CheckIn(b.CitizenId, b.ShippingCode, b.RegisterType ?? b.RegisterStatus, b.WeightingID, b.IN_Weight);
            });
            Map("GET", "Register/CompleteReturn", c =>
            {
                var p = c.P(2);
                return st.CompleteReturn(int.TryParse(p[0], out var id) ? id : 0, Call.Num(p[1]), c.Me);
            });
            Map("GET", "Register/MobileCheckIn", c =>
            {
                var t = c.Tok(5);
                return st.CheckIn(t[0], t[1], t[2], t[3], Call.Num(t[4]));
            });
            Map("POST", "Register/GetQueuebyTruckLicense", c => st.Queue(c.B<ShipmentSearchModel>()));
            Map("GET", "Register/GetIMGCheckIn", c => st.HasImages("CHECKIN", c.P(1)[0]) && c.P(1)[0] != "0");
            Map("GET", "Register/LoadAllReason", c => st.DayOffReasons.Where(r => r.IsActive).ToList());
            Map("POST", "Register/getDataCheckSafety", c =>
            {
                var b = c.B<SafetyCheckedModel>();
                return st.SafetyChecks.LastOrDefault(x => x.DriverLicense == b.DriverLicense && x.CheckedDate.Date == DateTime.Today)
                    ?? new SafetyCheckedModel { DriverLicense = b.DriverLicense };
            });

            // Safety check list (the missing SafetyService)
            Map("GET", "Safety/GetCheckList", c => st.SafetyItems);
            Map("POST", "Safety/SaveTruckCheckList", c => st.SaveSafety(c.B<SafetyCheckedModel>()));

            // Images
            Map("POST", "ImageStore/CheckOutOrigin", c =>
            {
                var b = c.B<ImageStoreModel>();
                if (st.Shipment(b.ShipmentNo) == null) return false;
                st.AddImages("ORIGIN", b.ShipmentNo + "/" + b.LocationCode, b.ImageList);
                return true;
            });
            Map("POST", "ImageStore/ConfirmDestination", c =>
            {
                var b = c.B<ImageStoreModel>();
                if (st.Shipment(b.ShipmentNo) == null) return "Shipment not found";
                st.AddImages("DES", b.ShipmentNo + "/" + b.LocationCode, b.ImageList);
                return "Success";
            });
            Map("POST", "ImageStore/CheckIn", c =>
            {
                var b = c.B<RegisterModel>();
                var r = st.Register(b.Id);
                if (r == null) return false;
                st.AddImages("CHECKIN", r.Id.ToString(), b.ImageList);
                return true;
            });
            Map("GET", "ImageStore/GetIMGLoading", c => st.HasImages("LOADED", string.Join("/", c.P(2))));

            // Shipment
            Map("GET", "Shipment/GetShipmentByDriver", c => st.Shipments.Where(s => s.LicenseCode == c.Tok(1)[0]).OrderBy(s => s.AssignedDate).ToList());
            Map("POST", "Shipment/UpdateRegisStatus", c =>
            {
                var b = c.B<RegisterModel>();
                var r = st.Register(st.Shipment(b.ShipmentNo)?.TruckRegisterId ?? 0);
                if (r == null) return "Register not found";
                r.RegisterStatus = b.RegisterStatus;
                return "";
            });
            Map("POST", "Shipment/UpdateStatus", c => st.UpdateStatus(c.B<ShipmentModel>()));
            Map("POST", "Shipment/CheckPoint", c =>
            {
                var b = c.B<CheckedPointModel>();
                var s = st.Shipment(b.ShipmentNo);
                if (s == null) return "Shipment not found";
                if ((b.Direction ?? "").StartsWith("OUT")) b.CheckoutDate = DateTime.Now; else b.CheckinDate = DateTime.Now;
                st.CheckPoints.Add(b);
                if (b.LocationType == "DES") s.CheckedShipto = b; else s.CheckedOrigin = b;
                return "";
            });
            Map("POST", "Shipment/TruckScale", c =>
            {
                var b = c.B<TruckScaleModel>();
                var s = st.Shipment(b.ShipmentNo);
                if (s == null || string.IsNullOrEmpty(b.TruckScaleNo)) return false;
                s.ScaleNo = b.TruckScaleNo;
                return true;
            });
            // A weighing in of the truck at the point that no register has taken and no OUT reading has closed.
            static bool WeighedIn(WeightingModel w, ShipmentSearchModel b) =>
                w.ShippingCode == b.ShippingCode && w.TruckID == b.TruckLicense && w.IN_Weight > 0 && w.Id == 0 && w.OUT_Weight == 0;
            Map("POST", "Shipment/GetWeightingNo", c =>
            {
                var b = c.B<ShipmentSearchModel>();
                return st.Weighings.Where(w => WeighedIn(w, b) && (w.ShipmentNo == null || w.ShipmentNo == b.ShipmentNo))
                    .OrderBy(w => w.ShipmentNo == null).FirstOrDefault() ?? new WeightingModel();
            });
            Map("POST", "Shipment/GetWeightingNoReturn", c =>
            {
                var b = c.B<ShipmentSearchModel>();
                return st.Weighings.FirstOrDefault(w => WeighedIn(w, b) && w.ShipmentNo == null) ?? new WeightingModel();
            });
            Map("POST", "Shipment/UpdateWhightInStatus", c => st.WeighIn(c.B<WeightingModel>()));
            Map("GET", "Shipment/GetWeightingNoOut", c =>
            {
                var p = c.P(2);
                if (p[1] != "") return st.Weighings.FirstOrDefault(w => w.WeightingID == p[1]) ?? new WeightingModel();
                var me = c.Me;
                var r = me == null ? null : st.OpenRegister(me.CitizenId);
                var s = me == null ? null : st.Active(me.CitizenId);
                return st.Weighings.LastOrDefault(w => w.ShippingCode == p[0] && (r != null && w.Id == r.Id || s != null && w.ShipmentNo == s.ShipmentNo)) ?? new WeightingModel();
            });
            Map("POST", "Shipment/UpdateWhightOutStatus", c => st.WeighOut(c.B<WeightingModel>()));
            Map("POST", "Shipment/UpdateTruckRegisterOut", c =>
            {
                var b = c.B<WeightingModel>();
                var r = st.Register(b.Id) ?? st.Register(st.Shipment(b.ShipmentNo)?.TruckRegisterId ?? 0);
                if (r == null) return false;
                r.WeightOut = b.OUT_Weight;
                r.CheckOutDate = DateTime.Now;
                return true;
            });
            Map("POST", "Shipment/InsertPallet", c => st.Returned(c.B<ReturnResult>(), true, c.Me));
            Map("POST", "Shipment/InsertReturn", c => st.Returned(c.B<ReturnResult>(), false, c.Me));
            Map("GET", "Shipment/LoadShipment", c =>
            {
                var p = c.P(4);
                var s = Store.Copy(st.Shipment(p[0]));
                if (s == null) return new ShipmentModel();
                var dns = s.DeliveryNotes.Where(d => p[1] == "" || d.ShipToCode == p[1]).ToList();
                var typed = dns.Where(d => p[2] == "" || (d.OrderId ?? "").StartsWith("OM") == (p[2] == "OM")).ToList();
                s.DeliveryNotes = typed.Count > 0 ? typed : dns;
                return s;
            });
            Map("GET", "Shipment/LoadProductDetail", c => st.Shipment(c.P(1)[0]) ?? new ShipmentModel());
            Map("POST", "Shipment/UpdateLoadShipment", c => st.Loaded(c.B<ShipmentModel>()));
            Map("POST", "Shipment/UpdateInvoiceShipment", c =>
            {
                var s = st.Shipment(c.B<ShipmentModel>().ShipmentNo);
                if (s == null || s.ShipmentStatus != "LOADED") return false;
                st.Move(s, "INVOICE", null);
                s.InvoiceDate = DateTime.Now;
                return true;
            });
            Map("POST", "Shipment/CheckCheckInDocking", c =>
            {
                var b = c.B<ShipmentModel>();
                if (!st.Docks.Any(d => d.ShippingCode == b.ShippingCode && d.DockName == b.DockingNo)) return "QUEUE";
                var first = st.DockQueue(b.ShippingCode, b.DockingNo).FirstOrDefault();
                return first == null || first.TruckLicense == b.TruckLicense ? "PASS" : "QUEUE";
            });
            Map("POST", "Shipment/UpdateLoadingShipment", c => st.Loading(c.B<ShipmentModel>()));
            Map("GET", "Docking/SearchManageQueue", c =>
            {
                var sc = c.P(1)[0];
                return st.Docks.Where(d => d.ShippingCode == sc).Select(d => new ManageQueueModel
                {
                    DockingNo = d.DockName,
                    ShippingCode = sc,
                    QueueItemList = st.DockQueue(sc, d.DockName).Select((s, i) => new ManageQueueItemModel
                    {
                        DockingNo = d.DockName, TruckLicense = s.TruckLicense, ShipmentNo = s.ShipmentNo, QueueSeq = i + 1, DriverName = s.DriverName,
                        CheckIn = st.Register(s.TruckRegisterId)?.RegisterDate.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture), ShipmentStatus = s.ShipmentStatus
                    }).ToList()
                }).ToList();
            });
            Map("POST", "Pallet/PalletItem", c => st.PalletItem(c.B<PalletViewModel>()));

            // Master data
            Map("GET", "Master/GetCarrierByKey", c => st.Carriers.Where(x => x.CarrierCode == c.P(1)[0]).ToList());
            Map("GET", "Master/GetLatLongOrigin", c => st.Point(c.P(1)[0]) ?? new MstShippingPointModel());
            Map("GET", "Master/GetAllDocking", c => st.Docks);
        }
    }
}

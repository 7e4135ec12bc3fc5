// The replacement TMS server's in-memory state (loaded from seed.json) and the rules that move it.
// The weighbridge is outside the app: a seeded weighing's OUT reading appears once the truck is loaded
// (delivery) or has unloaded its returns (return trip).
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMS.Dto;

namespace TmsServer
{
    /// <summary>
    /// Load reads the seed JSON, turns relative date strings into DateTime values, and deserializes
    /// the result into a Store. It then fills derived fields on the loaded data: fresh bearer
    /// tokens, point coordinates and names, queue codes, delivery-note and item quantities, and
    /// weighing driver details. It also moves each OUT weight that is not yet due into PlannedOut
    /// and sets it to zero. The request methods (Login, CheckIn, UpdateStatus, Loading, Loaded,
    /// WeighIn, WeighOut, the return and day-off calls) look up and change these shared lists in
    /// place. Move keeps shipment, delivery-note and driver statuses in step, and Copy hands out
    /// detached JSON copies. Weighbridge must be called to release each planned OUT reading once
    /// its shipment or register reaches a due status.
    /// </summary>
    public class StoredImage
    {
        public string Kind, Key;
        public ImageDataModel Image;
    }

    public class Store
    {
        public string AppVersion = "1.0.0";
        public double CheckInDistance = 1.0;
        public List<UserLoginModel> Users = new();
        public List<MstDriverModel> Drivers = new();
        public List<MstShippingPointModel> ShippingPoints = new();
        public List<MstCarrierModel> Carriers = new();
        public List<MstDockingModel> Docks = new();
        public List<SafetyModel> SafetyItems = new();
        public List<DayOffReasonModel> DayOffReasons = new();
        public List<RegisterModel> Registers = new();
        public List<ShipmentModel> Shipments = new();
        public List<WeightingModel> Weighings = new();
        public List<SafetyCheckedModel> SafetyChecks = new();
        public List<DriverDayOffModel> DayOffs = new();
        public List<StoredImage> Images = new();
        public List<AbnormalModel> Abnormals = new();
        public List<DeliveryItemModel> Damages = new();
        public List<CheckedPointModel> CheckPoints = new();
        public List<PalletModel> LoadedPallets = new();
        public List<ReturnResult> Returns = new();
        public Dictionary<string, double> PlannedOut = new();
        public Dictionary<string, string> ShippingAddresses = new();

        static readonly string[] Waiting = { "ASSIGN", "ACCEPT", "ASSIGNED", "WEIGHTIN" };
        static readonly string[] PastLoading = { "LOADED", "INVOICE", "INTRANSIT", "COMPLETE" };

        // Dates in the seed may be "now", "today", "now-45m", "today+7d" (d, h, m).
        public static Store Load(string path)
        {
            var root = JObject.Parse(File.ReadAllText(path));
            foreach (var v in root.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Regex.Match((string)v.Value, @"^(now|today)((?:[+-]\d+[dhm])*)$");
                if (!m.Success) continue;
                var d = m.Groups[1].Value == "now" ? DateTime.Now : DateTime.Today;
                foreach (Match p in Regex.Matches(m.Groups[2].Value, @"([+-]\d+)([dhm])"))
                {
                    var n = int.Parse(p.Groups[1].Value);
                    d = p.Groups[2].Value == "d" ? d.AddDays(n) : p.Groups[2].Value == "h" ? d.AddHours(n) : d.AddMinutes(n);
                }
                v.Value = d;
            }
            var st = root.ToObject<Store>();
            st.AppVersion = Environment.GetEnvironmentVariable("TMS_APP_VERSION") ?? st.AppVersion;
            foreach (var u in st.Users)
            {
                u.BearerToken = Guid.NewGuid().ToString("N");
            }
            foreach (var c in st.Carriers)
            {
                c.Latitude = st.Point(c.ShippingCode).Latitude;
                c.Longitude = st.Point(c.ShippingCode).Longitude;
            }
            foreach (var d in st.Docks)
            {
                d.ShippingName = st.Point(d.ShippingCode).ShippingName;
            }
            foreach (var g in st.SafetyItems.GroupBy(i => i.GroupName))
            {
                g.First().IsShowGroup = true;
            }
            st.DayOffs.ForEach(x => Fill(x));
            foreach (var r in st.Registers)
            {
                r.ShippingName = st.Point(r.ShippingCode).ShippingName;
                r.InQueueDate = r.RegisterDate;
                r.QueueCode ??= st.QueueCode(r.ShippingCode);
            }
            foreach (var s in st.Shipments)
            {
                var sp = st.Point(s.ShippingCode);
                s.ShippingName = sp.ShippingName;
                s.StatusDescription = s.ShipmentStatus;
                foreach (var dn in s.DeliveryNotes)
                {
                    dn.ShipmentNo = s.ShipmentNo;
                    dn.ShippingCode = s.ShippingCode;
                    dn.ShippingName = sp.ShippingName;
                    dn.ShippingAddr ??= st.ShippingAddresses.GetValueOrDefault(s.ShippingCode);
                    dn.ShippingLatitude = sp.Latitude;
                    dn.ShippingLongitude = sp.Longitude;
                    dn.TruckLicense = s.TruckLicense;
                    dn.DriverName = s.DriverName;
                    dn.OrderNo ??= dn.OrderId;
                    dn.ReferenceDoc ??= dn.DeliveryNo;
                    dn.ShipToAddress ??= dn.ShipToAddr;
                    foreach (var it in dn.DeliveryItems)
                    {
                        it.ShipmentNo = s.ShipmentNo;
                        it.DeliveryNo = dn.DeliveryNo;
                        it.ShippingCode = s.ShippingCode;
                        it.OrderId ??= dn.OrderId;
                        it.OrderNo ??= dn.OrderId;
                        it.OrderQty = it.OrderQty == 0 ? it.DeliveryQty : it.OrderQty;
                        it.ItemText ??= it.MaterialName;
                        it.UnitQuantity = it.DeliveryQty;
                        it.QuantityUnit ??= it.QtyUnit;
                        it.DeliveryItem ??= it.ItemNo.ToString();
                    }
                    dn.DeliveryQty = dn.DeliveryItems.Sum(i => i.DeliveryQty);
                    dn.QtyUnit ??= dn.DeliveryItems.FirstOrDefault()?.QtyUnit;
                }
                s.TotalQuantity = s.TotalQty = s.DeliveryNotes.Sum(d => d.DeliveryQty);
                s.QuantityUnit ??= s.DeliveryNotes.FirstOrDefault()?.QtyUnit;
            }
            foreach (var w in st.Weighings)
            {
                var d = st.Drivers.FirstOrDefault(x => x.TruckLicense == w.TruckID);
                w.Driver_Name ??= d?.DriverName;
                w.Driver_IDCard ??= d?.CitizenId;
                if (!st.OutDue(w))
                {
                    st.PlannedOut[w.WeightingID] = w.OUT_Weight;
                    w.OUT_Weight = 0;
                }
            }
            return st;
        }

        public static T Copy<T>(T x) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(x));
        public UserLoginModel User(string name) => Users.FirstOrDefault(u => string.Equals(u.UserName, name, StringComparison.OrdinalIgnoreCase));
        public MstDriverModel Driver(string cid) => Drivers.FirstOrDefault(d => d.CitizenId == cid);
        public MstDriverModel DriverOf(UserLoginModel u) => u == null ? null : Driver(u.DriverKey);
        public MstShippingPointModel Point(string sc) => ShippingPoints.FirstOrDefault(p => p.ShippingCode == sc);
        public ShipmentModel Shipment(string no) => Shipments.FirstOrDefault(s => s.ShipmentNo == no);
        public RegisterModel Register(int id) => Registers.FirstOrDefault(r => r.Id == id);
        public RegisterModel OpenRegister(string cid) => Registers.LastOrDefault(r => r.CitizenId == cid && r.RegisterStatus != "COMPLETE");
        public ShipmentModel Active(string cid) =>
            Shipments.Where(s => s.LicenseCode == cid && s.ShipmentStatus != "COMPLETE" && s.ShipmentStatus != "REJECT").OrderBy(s => s.AssignedDate).FirstOrDefault();
        public bool HasImages(string kind, string key) => Images.Any(i => i.Kind == kind && i.Key == key);

        public void AddImages(string kind, string key, IEnumerable<ImageDataModel> list)
        {
            Images.AddRange((list ?? new List<ImageDataModel>()).Select(i => new StoredImage { Kind = kind, Key = key, Image = i }));
        }

        string QueueCode(string sc) => $"{sc}-{Registers.Count(r => r.ShippingCode == sc && r.QueueCode != null) + 1:000}";

        // The driver's current state, as the login answers it every time.
        public UserLoginModel Login(UserLoginModel u, string device)
        {
            if (!string.IsNullOrEmpty(device)) u.DeviceID = device;
            var d = DriverOf(u) ?? new MstDriverModel();
            var r = Copy(u);
            r.IsAuthorize = true;
            r.LastLogin = DateTime.Now;
            r.Picture = u.Picture?.Length < 100000 ? u.Picture : null;
            r.CheckInDistance = u.CheckInDistance > 0 ? u.CheckInDistance : CheckInDistance;
            r.DriverInfo = Copy(d);
            var reg = OpenRegister(d.CitizenId);
            var active = Active(d.CitizenId);
            r.RegisterInfo = Copy(reg) ?? new RegisterModel();
            // ShipmentData: the active shipment, else the driver's last one, else none (null). CheckShipmentStatus: the job in hand.
            r.ShipmentData = Copy(active ?? Shipments.Where(s => s.LicenseCode == d.CitizenId).OrderBy(s => s.CompleteDate).LastOrDefault());
            r.ShippingCode = active?.ShippingCode ?? reg?.ShippingCode ?? u.ShippingCode ?? "";
            r.ShippingName = Point(r.ShippingCode)?.ShippingName;
            r.CheckShipmentStatus = new ShipmentModel
            {
                ShipmentNo = active?.ShipmentNo, ShipmentStatus = active?.ShipmentStatus, ShippingCode = r.ShippingCode,
                DockingNo = active?.DockingNo, ScaleNo = active?.ScaleNo, TruckLicense = d.TruckLicense
            };
            return r;
        }

        public RegisterViewModel CheckIn(string cid, string sc, string type, string scaleNo, double weight)
        {
            var res = new RegisterViewModel();
            var d = Driver(cid) ?? Drivers.FirstOrDefault(x => x.DriverCode == cid);
            var p = Point(sc);
            if (d == null || p == null || !(type is "REGISTER" or "PALLET" or "RETURN")) return res;
            res.Driver = d;
            var open = OpenRegister(d.CitizenId);
            if (open != null && open.RegisterType == type && open.ShippingCode == sc && type != "REGISTER")
            {
                res.isRegistered = true;
                res.Registers = new List<RegisterModel> { open };
                return res;
            }
            if (open != null || Active(d.CitizenId) != null) return res;
            var now = DateTime.Now;
            var r = new RegisterModel
            {
                Id = Registers.Select(x => x.Id).DefaultIfEmpty().Max() + 1, CitizenId = d.CitizenId, DriverCode = d.DriverCode, DriverName = d.DriverName,
                TruckLicense = d.TruckLicense, TruckType = d.TruckTypeCode, CarrierCode = d.CarrierCode, ShippingCode = sc, ShippingName = p.ShippingName,
                RegisterType = type, RegisterStatus = type == "REGISTER" ? "REGISTERED" : type, RegisterDate = now, InQueueDate = now,
                QueueCode = QueueCode(sc), QueueStatus = "WAIT", ScaleNo = scaleNo, WeightIn = weight
            };
            Registers.Add(r);
            var w = Weighings.FirstOrDefault(x => type != "REGISTER" && x.WeightingID == scaleNo && x.Id == 0);
            if (w != null) w.Id = r.Id;
            d.DeliveryStatus = r.RegisterStatus;
            res.isRegistered = true;
            res.Registers = Registers.Where(x => x == r).Concat(Registers.Where(x => x != r && x.ShippingCode == sc && x.RegisterStatus == "REGISTERED")).ToList();
            return res;
        }

        // The truck's open ticket at the point: trucks still waiting ahead of it and the average wait (minutes) there.
        public RegisterModel Queue(ShipmentSearchModel b)
        {
            var r = Registers.LastOrDefault(x => x.TruckLicense == b.TruckLicense && x.RegisterStatus != "COMPLETE" && (string.IsNullOrEmpty(b.ShippingCode) || x.ShippingCode == b.ShippingCode));
            if (r == null) return new RegisterModel();
            var now = DateTime.Now;
            var same = Registers.Where(x => x.ShippingCode == r.ShippingCode && (x.RegisterType == "REGISTER") == (r.RegisterType == "REGISTER")).ToList();
            var q = Copy(r);
            q.QueueSeqNo = same.Count(x => x.RegisterStatus == "REGISTERED" && x.RegisterDate < r.RegisterDate);
            q.QueueWait = (int)same.Average(x => ((x.AssignDate > x.RegisterDate ? x.AssignDate : x.RegisterStatus == "COMPLETE" ? x.CheckOutDate : now) - x.RegisterDate).TotalMinutes);
            q.Location = Shipments.FirstOrDefault(s => s.TruckRegisterId == r.Id && r.Id != 0)?.DockingNo ?? "";
            return q;
        }

        // The return trip's open register: the one given, else the driver's open one.
        RegisterModel OpenReturn(int id, MstDriverModel me) =>
            (Register(id) ?? (me == null ? null : OpenRegister(me.CitizenId))) is { RegisterType: not "REGISTER", RegisterStatus: not "COMPLETE" } r ? r : null;

        public bool CompleteReturn(int id, double weightOut, MstDriverModel me)
        {
            var r = OpenReturn(id, me);
            if (r == null) return false;
            r.WeightOut = weightOut;
            r.CheckOutDate = r.CompleteDate = DateTime.Now;
            r.RegisterStatus = "COMPLETE";
            var d = Driver(r.CitizenId);
            if (d != null) d.DeliveryStatus = "AVAILABLE";
            return true;
        }

        public bool Returned(ReturnResult b, bool pallet, MstDriverModel me)
        {
            var r = OpenReturn(b.RegisterId, me);
            if (r == null || (pallet ? b.Pallets.Count : b.Returns.Count) == 0) return false;
            b.RegisterId = r.Id;
            b.ShippingCode ??= r.ShippingCode;
            b.CreatedDate = DateTime.Now;
            b.IsSuccess = true;
            Returns.Add(b);
            r.RegisterStatus = pallet ? "UNLOADINGPALLET" : "UNLOADINGRETURN";
            var d = Driver(r.CitizenId);
            if (d != null) d.DeliveryStatus = r.RegisterStatus;
            return true;
        }

        public bool AddDayOff(DriverDayOffModel b)
        {
            var reason = DayOffReasons.FirstOrDefault(x => x.ReasonCode == b.ReasonCode && x.IsActive);
            if (b.EndDate == default) b.EndDate = b.StartDate;
            b.StartDate = b.StartDate.Date;
            b.EndDate = b.EndDate.Date;
            if (Driver(b.CitizenId) == null || reason == null || b.StartDate == default || b.EndDate < b.StartDate
                || DayOffs.Any(x => x.CitizenId == b.CitizenId && x.StartDate <= b.EndDate && x.EndDate >= b.StartDate)) return false;
            b.ReasonName = reason.ReasonName;
            b.CreatedDate = DateTime.Now;
            DayOffs.Add(Fill(b));
            return true;
        }

        static DriverDayOffModel Fill(DriverDayOffModel b)
        {
            b.TotalDate = (b.EndDate - b.StartDate).TotalDays + 1;
            b.OffDate = b.StartDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            b.DateString = b.OffDate + " - " + b.EndDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            return b;
        }

        public bool SaveSafety(SafetyCheckedModel b)
        {
            if (Driver(b.DriverLicense) == null) return false;
            foreach (var i in SafetyItems)
            {
                if (i.IsMajor && b.CheckedResults.FirstOrDefault(x => x.SafetyId == i.SafetyId)?.IsChecked != true) return false;
                if (i.TakePicture && i.IsPicture && !b.CheckedPictures.Any(x => x.SafetyId == i.SafetyId)) return false;
            }
            b.CheckedId = Guid.NewGuid();
            b.CheckedDate = DateTime.Now;
            b.CheckedSafety = true;
            AddImages("SAFETY", b.CheckedId.ToString(), b.CheckedPictures);
            b.CheckedPictures = new List<ImageDataModel>();
            SafetyChecks.Add(b);
            return true;
        }

        // Shipment status (and its notes' and driver's) moves
        public void Move(ShipmentModel s, string status, IEnumerable<DeliveryNoteModel> dns, string driverStatus = null)
        {
            var now = DateTime.Now;
            if (status != null)
            {
                s.ShipmentStatus = s.StatusDescription = status;
                s.LastStatusDate = now;
            }
            foreach (var d in (dns ?? new List<DeliveryNoteModel>()).Where(x => x.DeliveryStatus != "COMPLETE").ToList())
            {
                d.DeliveryStatus = d.DeliveryStatusName = status ?? driverStatus;
                d.LastStatusDate = now;
                switch (d.DeliveryStatus)
                {
                    case "LOADING": d.LoadingDate = now; break;
                    case "INTRANSIT": d.DepartureDate = now; break;
                    case "CHECKIN": d.CheckInDate = now; break;
                    case "UNLOADING": d.UnloadDate = now; break;
                    case "COMPLETE": d.CompleteDate = now; break;
                }
            }
            var drv = Driver(s.LicenseCode);
            if (drv != null) drv.DeliveryStatus = driverStatus ?? status;
        }

        public string UpdateStatus(ShipmentModel b)
        {
            var s = Shipment(b.ShipmentNo);
            if (s == null) return "Shipment not found";
            var keys = (b.DeliveryNotes ?? new List<DeliveryNoteModel>()).Select(d => d.DeliveryNo).ToList();
            var dns = s.DeliveryNotes.Where(d => keys.Count == 0 || keys.Contains(d.DeliveryNo)).ToList();
            var now = DateTime.Now;
            if (b.LastLatitude != 0 || b.LastLongitude != 0)
            {
                s.LastLatitude = b.LastLatitude;
                s.LastLongitude = b.LastLongitude;
            }
            if (!string.IsNullOrEmpty(b.ScaleNo)) s.ScaleNo = b.ScaleNo;
            if (!string.IsNullOrEmpty(b.RejectReason)) s.RejectReason = b.RejectReason;
            switch (b.ShipmentStatus)
            {
                case "ACCEPT":
                    if (s.ShipmentStatus != "ASSIGN") return "Shipment is not waiting for acceptance";
                    s.AcceptedDate = now;
                    Move(s, "ACCEPT", null, Driver(s.LicenseCode)?.DeliveryStatus);
                    break;
                case "WEIGHTIN":
                    if (!Waiting.Contains(s.ShipmentStatus)) return "Shipment is not at the origin";
                    s.FactoryInDate = now;
                    Move(s, "WEIGHTIN", null);
                    break;
                case "INTRANSIT":
                    if (s.ShipmentStatus is "INTRANSIT" or "COMPLETE") return "Shipment has left the origin";
                    Move(s, "INTRANSIT", dns);
                    var r = Register(s.TruckRegisterId);
                    if (r != null && r.RegisterStatus != "COMPLETE")
                    {
                        r.RegisterStatus = "COMPLETE";
                        r.CheckOutDate = r.CompleteDate = now;
                    }
                    break;
                case "CHECKIN":
                case "UNLOADING":
                case "COMPLETE":
                    if (s.ShipmentStatus != "INTRANSIT") return "Shipment is not in transit";
                    Move(s, null, dns, b.ShipmentStatus);
                    var left = s.DeliveryNotes.Where(d => d.DeliveryStatus != "COMPLETE").Select(d => d.DeliveryStatus).ToList();
                    if (left.Count == 0)
                    {
                        s.CompleteDate = s.UnLoadedDate = now;
                        Move(s, "COMPLETE", null, "COMPLETED");
                    }
                    else if (b.ShipmentStatus == "COMPLETE")
                    {
                        Move(s, null, null, left.Contains("UNLOADING") ? "UNLOADING" : left.Contains("CHECKIN") ? "CHECKIN" : "INTRANSIT");
                    }
                    break;
                default:
                    Move(s, b.ShipmentStatus, null, b.ShipmentStatus == "REJECT" ? "AVAILABLE" : Driver(s.LicenseCode)?.DeliveryStatus);
                    break;
            }
            return "";
        }

        public bool WeighIn(WeightingModel b)
        {
            var s = Shipment(b.ShipmentNo);
            var w = Weighings.FirstOrDefault(x => x.WeightingID == b.WeightingID);
            if (s == null || w == null || w.IN_Weight <= 0 || w.Id != 0 || !Waiting.Contains(s.ShipmentStatus)) return false;
            w.ShipmentNo = s.ShipmentNo;
            s.ScaleNo = w.WeightingID;
            var r = Register(s.TruckRegisterId);
            if (r != null)
            {
                r.ScaleNo = w.WeightingID;
                r.WeightIn = w.IN_Weight;
            }
            return true;
        }

        public bool WeighOut(WeightingModel b)
        {
            var s = Shipment(b.ShipmentNo);
            var w = Weighings.FirstOrDefault(x => x.WeightingID == b.WeightingID);
            if (s == null || w == null || w.OUT_Weight <= 0) return false;
            w.ShipmentNo ??= s.ShipmentNo;
            w.Diff = w.OUT_Weight - w.IN_Weight;
            s.ScaleNo = w.WeightingID;
            var r = Register(s.TruckRegisterId);
            if (r != null) r.WeightOut = w.OUT_Weight;
            return true;
        }

        public List<ShipmentModel> DockQueue(string sc, string dock) =>
            Shipments.Where(s => s.ShippingCode == sc && s.DockingNo == dock && (Waiting.Contains(s.ShipmentStatus) || s.ShipmentStatus == "LOADING"))
                .OrderBy(s => s.ShipmentStatus != "LOADING").ThenBy(s => Register(s.TruckRegisterId)?.RegisterDate ?? s.AssignedDate).ToList();

        public bool Loading(ShipmentModel b)
        {
            var s = Shipment(b.ShipmentNo);
            if (s == null || !(Waiting.Contains(s.ShipmentStatus) || s.ShipmentStatus == "LOADING")) return false;
            if (!string.IsNullOrEmpty(b.DockingNo))
            {
                if (!Docks.Any(d => d.ShippingCode == s.ShippingCode && d.DockName == b.DockingNo)) return false;
                s.DockingNo = b.DockingNo;
            }
            s.LodingDate = DateTime.Now;
            Move(s, "LOADING", s.DeliveryNotes);
            AddImages("DOCK", s.ShippingCode + "/" + s.ShipmentNo, b.ImageList);
            return true;
        }

        public bool Loaded(ShipmentModel b)
        {
            var s = Shipment(b.ShipmentNo);
            if (s == null || !(s.ShipmentStatus is "LOADING" or "LOADED")) return false;
            if (s.ShipmentStatus == "LOADING" || Driver(s.LicenseCode)?.DeliveryStatus == "LOADING")
            {
                s.LoadedDate = DateTime.Now;
                Move(s, "LOADED", s.DeliveryNotes);
            }
            AddImages("LOADED", s.ShippingCode + "/" + s.ShipmentNo, b.ImageList);
            return true;
        }

        public bool PalletItem(PalletViewModel b)
        {
            var s = Shipment(b.Pallets.FirstOrDefault()?.ShipmentNo ?? b.ImageStores?.ShipmentNo);
            if (s == null || b.Pallets.Count == 0) return false;
            foreach (var p in b.Pallets)
            {
                p.ShipmentNo ??= s.ShipmentNo;
                p.CreatedDate = DateTime.Now;
                LoadedPallets.Add(p);
                var it = s.DeliveryNotes.SelectMany(d => d.DeliveryItems)
                    .FirstOrDefault(i => i.OrderId == p.OrderId && (i.MaterialCode == p.MaterialCode || i.OldMatCode == p.OldMatCode));
                if (it != null) it.LoadQty += p.LoadQty;
            }
            foreach (var d in s.DeliveryNotes)
            {
                d.LoadQty = d.DeliveryItems.Sum(i => i.LoadQty);
            }
            AddImages("PALLET-SIG", s.ShipmentNo, b.ImageStores?.ImageList);
            return true;
        }

        // The weighbridge: a planned OUT reading shows once the truck has loaded, or unloaded its returns.
        bool OutDue(WeightingModel w) =>
            w.ShipmentNo != null && PastLoading.Contains(Shipment(w.ShipmentNo)?.ShipmentStatus)
            || w.Id != 0 && Register(w.Id)?.RegisterStatus is "UNLOADINGPALLET" or "UNLOADINGRETURN" or "COMPLETE";

        public void Weighbridge()
        {
            foreach (var w in Weighings.Where(w => PlannedOut.ContainsKey(w.WeightingID) && OutDue(w)).ToList())
            {
                w.OUT_Weight = PlannedOut[w.WeightingID];
                w.OUT_Time = DateTime.Now;
                PlannedOut.Remove(w.WeightingID);
            }
        }
    }
}

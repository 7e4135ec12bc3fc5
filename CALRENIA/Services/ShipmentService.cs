/*
 * Wraps the server's Shipment, Docking and Master HTTP routes. Each method builds a route or a
 * JSON body from its arguments, sends it through the client inherited from BaseService, and turns
 * the reply into a model, list, bool or string with Newtonsoft.Json. Each request sits in a try
 * block whose catch turns errors into a fallback value: an empty list, a new model, false, an
 * empty string or an error text. Several lookups put a bearer token from Settings on the shared
 * client's default headers, and that header stays on the client for every later call. Synchronous
 * methods block on .Result, and most Task-returning ones also block on the send, awaiting only the
 * body read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using CALRENIA.Helpers;
using CALRENIA.Views;
using Newtonsoft.Json;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CALRENIA.Services
{
    public class ShipmentService : BaseService, IShipmentService
    {
    

        /// <summary>
        /// Returns the shipments the server lists for the driver. The argument goes through
        /// encodeUri before it joins the route. The list starts empty, so a thrown error or a
        /// non-success status yields an empty list.
        /// </summary>
        public IEnumerable<ShipmentModel> GetOnHand(string DriverLicense)
        {
            IEnumerable<ShipmentModel> Shipments = new List<ShipmentModel>();
            string encoded = encodeUri(DriverLicense);

            try
            {
                // ResponseHeadersRead returns once the headers arrive, and ReadAsStringAsync then
                // reads the body. The using block disposes the response after deserialization.
                using (var response = client.GetAsync("Shipment/GetShipmentByDriver/" + encoded, HttpCompletionOption.ResponseHeadersRead).Result)
                {
                    if (response.IsSuccessStatusCode)
                    {
                        Shipments = JsonConvert.DeserializeObject<IEnumerable<ShipmentModel>>((response.Content.ReadAsStringAsync().Result));
                    }
                }
            }
            catch (HttpRequestException e)
            {
              
                   // HttpRequestException is caught first only to log its message. The general
                   // catch below does the same, so both leave the empty list in place.
                   Console.WriteLine(e.Message);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

            }

            return Shipments;


        }

        /// <summary>
        /// Posts a RegisterModel holding only the shipment number and registration status, and
        /// returns the server's reply, which is expected as a JSON string. Both the send and the
        /// body read are awaited.
        /// </summary>
        public async Task<string> UpdateRegisStatus(string ShipmentNo,string Status)
        {
            var result = string.Empty;


            var model = new RegisterModel
            {

                ShipmentNo = ShipmentNo,
                RegisterStatus = Status
            };

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("Shipment/UpdateRegisStatus", jsonAdd);
                if (response.IsSuccessStatusCode)
                {
                    // The body is a JSON-encoded string, so a reply of "OK" with its quotes
                    // deserializes to OK without them.
                    result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                }
                else
                {

                    // Any non-success status, whether 400, 404 or 500, becomes this one fixed
                    // text, so callers cannot tell the codes apart.
                    result = "Internal server Error";
                }
            }
            catch (Exception ex)
            {
                // Transport or parse errors return the exception message itself, so the string
                // result can hold either a server reply or a local error text.
                result = ex.Message;
            }

            return result;

        }

        /// <summary>
        /// Shortcut for status changes without delivery notes. It passes an empty list and empty
        /// scale and docking numbers to the full overload.
        /// </summary>
        public async Task<string> UpdateStatus(string ShipmentNo, string Status,string RejectReason)
        {
            var DeliveryNotes = new List<DeliveryNoteModel>();
           
            // With an empty list, FirstOrDefault in the overload yields null, so the posted
            // ShippingCode is null.
            return await UpdateStatus(ShipmentNo, Status, DeliveryNotes, RejectReason,"","");
        }

        /// <summary>
        /// Builds a ShipmentModel from the arguments, adds the device's last known position when
        /// one can be read, and posts it to Shipment/UpdateStatus. It returns the server string or
        /// an error text, as UpdateRegisStatus does.
        /// </summary>
        public async Task<string> UpdateStatus(string ShipmentNo, string Status,List<DeliveryNoteModel> DeliveryNotes, string RejectReason = "",string ScaleNo = "",string Docking = "")
        {
            var result = string.Empty;

          

            var shipment = new ShipmentModel();
                shipment.ShipmentNo = ShipmentNo;
                shipment.ShipmentStatus = Status;
                shipment.DeliveryNotes = DeliveryNotes;
                shipment.RejectReason = RejectReason;
                // ShippingCode comes from the first delivery note only. A null or empty list
                // leaves it null, and the codes on later notes are not checked.
                shipment.ShippingCode = DeliveryNotes?.FirstOrDefault()?.ShippingCode;
                // A null ScaleNo becomes an empty string. Docking is copied as given, so a null
                // docking number stays null in the JSON.
                shipment.ScaleNo =  string.IsNullOrEmpty(ScaleNo) ? "" : ScaleNo;
                shipment.DockingNo = Docking;

            try
            {
                // GetLastKnownLocationAsync can return null when no fix is cached. The property
                // read then throws, the empty catch below leaves latitude and longitude at their
                // defaults, and the update is still sent.
                var location = await Geolocation.GetLastKnownLocationAsync();
                shipment.LastLatitude = location.Latitude;
                shipment.LastLongitude = location.Longitude;
            }
            catch { }

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(shipment), Encoding.UTF8, "application/json");

                // The POST is waited on with .Result, so this method blocks its caller's thread
                // until the server answers. Only the body read is awaited.
                var response = client.PostAsync("Shipment/UpdateStatus", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                }
                else
                {

                    result = "Internal server Error";
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return result;

        }

      
        /// <summary>
        /// Calls the same GetShipmentByDriver route as GetOnHand but keeps only the first shipment
        /// returned.
        /// </summary>
        public ShipmentModel GetShipmentByDriver(string DriverCode)
        {
            var getShipment = new ShipmentModel();

            try
            {
                string encoded = encodeUri(DriverCode);

                using (var response = client.GetAsync("Shipment/GetShipmentByDriver/" + encoded, HttpCompletionOption.ResponseHeadersRead).Result)
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<List<ShipmentModel>>((response.Content.ReadAsStringAsync().Result));
                        // An empty array leaves the new, empty ShipmentModel as the result. A null
                        // body throws here on Count, and the catch also ends in that empty model.
                        if (result.Count > 0)
                        {
                            getShipment = result[0];
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return getShipment;
        }

        /// <summary>
        /// Posts the checkpoint model as JSON and awaits both steps. It returns the server's string
        /// reply, the fixed error text on a non-success status, or the exception message on
        /// failure.
        /// </summary>
        public async Task<string> CheckPoint(CheckedPointModel CheckedPoint)
        {
            var result = string.Empty;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(CheckedPoint), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("Shipment/CheckPoint", jsonAdd);
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                }
                else
                {

                    result = "Internal server Error";
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Reports a truck scale reading and returns the server's boolean. False also stands for a
        /// non-success status or any exception, because the catch keeps the message only in an
        /// unused local.
        /// </summary>
        public async Task<bool> TruckScale(TruckScaleModel TruckScale)
        {
            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(TruckScale), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/TruckScale", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a JSON boolean such as true or false. Anything else throws,
                    // and the result stays false.
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Posts a search model with shipment number, shipping code and truck license, and returns
        /// the weighting record the server finds. On failure it returns an empty WeightingModel.
        /// </summary>
        public WeightingModel GetWeightingNo(string ShipmentNo,string ShippingCode,string TruckLicense)
        {
            var model = new ShipmentSearchModel();
            model.ShipmentNo = ShipmentNo;
            model.ShippingCode = ShippingCode;
            model.TruckLicense = TruckLicense;

            var result = new WeightingModel();

            try
            {

                // Setting the bearer header on DefaultRequestHeaders changes the shared client.
                // Every later request from it, including the POSTs that set no header themselves,
                // carries this token until it is set again.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

                var jsonAdd = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/GetWeightingNo",jsonAdd).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<WeightingModel>((response.Content.ReadAsStringAsync().Result));
                    
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Same lookup as GetWeightingNo on the return route. The search model's ShipmentNo is left
        /// unset, so only the shipping code and truck license reach the server.
        /// </summary>
        public WeightingModel GetWeightingNoReturn(string ShippingCode,string TruckLicense)
        {
           
            var model = new ShipmentSearchModel();
            model.ShippingCode = ShippingCode;
            model.TruckLicense = TruckLicense;

            var result = new WeightingModel();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

                var jsonAdd = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/GetWeightingNoReturn", jsonAdd).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<WeightingModel>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;


        }

        /// <summary>
        /// Posts the weigh-in record and returns the server's boolean. This method sets no
        /// Authorization header, so the request carries whatever default header the shared client
        /// holds at that moment.
        /// </summary>
        public async Task<bool> UpdateWhightInStatus(WeightingModel WhightIn) {
    

            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(WhightIn), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/UpdateWhightInStatus", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        public WeightingModel GetWeightingNoOut(string ShippingCode, string ScaleNo)
        {
            var result = new WeightingModel();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

                // Both values join the route as they are, without encodeUri. ShippingCode A1 and
                // ScaleNo S2 give Shipment/GetWeightingNoOut/A1/S2, and a value containing a slash
                // adds an extra path segment.
                var response = client.GetAsync("Shipment/GetWeightingNoOut/" + ShippingCode + "/" + ScaleNo).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<WeightingModel>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;


        }

        /// <summary>
        /// Posts the weigh-out record to UpdateWhightOutStatus, with the same true-or-false result
        /// as the weigh-in call.
        /// </summary>
        public async Task<bool> UpdateWhightOutStatus(WeightingModel WhightOut)
        {

            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(WhightOut), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/UpdateWhightOutStatus", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// Sends the same WeightingModel type to UpdateTruckRegisterOut. A false result can mean
        /// either that the server answered false or that the call failed.
        /// </summary>
        public async Task<bool> UpdateTruckRegisterOut(WeightingModel WhightOut)
        {

            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(WhightOut), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/UpdateTruckRegisterOut", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Posts a ReturnResult to InsertPallet. InsertReturn below sends the same type and parses
        /// the reply the same way; only the route differs.
        /// </summary>
        public async Task<bool> InsertPallet(ReturnResult Pallet)
        {

            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Pallet), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/InsertPallet", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        public async Task<bool> InsertReturn(ReturnResult Return)
        {

            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Return), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/InsertReturn", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Fetches one shipment from four path segments: shipment number, ship-to code, type and
        /// shipping code, in that order.
        /// </summary>
        public ShipmentModel LoadShipment(string ShipmentNo,string ShipToCode,string Type ,string ShippingCode)
        {
            var result = new ShipmentModel();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                // The segments are joined with slashes and not encoded. An empty ShipToCode, for
                // example, gives LoadShipment/123//T/A1.
                var response = client.GetAsync("Shipment/LoadShipment/" + ShipmentNo + "/" + ShipToCode +  "/" + Type + "/" + ShippingCode).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<ShipmentModel>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the server's ShipmentModel for one shipment number from the LoadProductDetail
        /// route, or an empty model when the call fails.
        /// </summary>
        public ShipmentModel LoadProductDetail(string ShipmentNo)
        {
            var result = new ShipmentModel();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                var response = client.GetAsync("Shipment/LoadProductDetail/" + ShipmentNo).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<ShipmentModel>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Queries the Docking controller, not Shipment, for the queue entries of one shipping
        /// code. The list starts empty and is replaced only on a success status.
        /// </summary>
        public IEnumerable<ManageQueueModel> SearchManageQueue(string ShippingCode)
        {
            IEnumerable<ManageQueueModel> result = new List<ManageQueueModel>();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                var response = client.GetAsync("Docking/SearchManageQueue/" + ShippingCode).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<IEnumerable<ManageQueueModel>>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Looks up carriers by code on the Master controller and returns them as a list, which
        /// stays empty on failure.
        /// </summary>
        public List<MstCarrierModel> GetCarrierByKey(string CarrierCode)
        {
            var result = new List<MstCarrierModel>();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                var response = client.GetAsync("Master/GetCarrierByKey/" + CarrierCode).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<List<MstCarrierModel>>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Reads the origin shipping point for a code from the Master controller. On failure the
        /// new MstShippingPointModel keeps its default property values.
        /// </summary>
        public MstShippingPointModel GetLatLongOrigin(string ShippingCode)
        {
            var result = new MstShippingPointModel();

            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                var response = client.GetAsync("Master/GetLatLongOrigin/" + ShippingCode).Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<MstShippingPointModel>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Posts the whole ShipmentModel to UpdateLoadShipment, blocking on the send and awaiting
        /// the body. UpdateInvoiceShipment and UpdateLoadingShipment below follow the same pattern
        /// on their own routes.
        /// </summary>
        public async Task<bool> UpdateLoadShipment(ShipmentModel Shipment)
        {
            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Shipment), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/UpdateLoadShipment", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }


        public async Task<bool> UpdateInvoiceShipment(ShipmentModel Shipment)
        {
            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Shipment), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/UpdateInvoiceShipment", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Posts a ShipmentModel holding only the shipping code, truck license and docking number
        /// to CheckCheckInDocking, after setting the bearer header, and returns the server's
        /// string.
        /// </summary>
        public string CheckCheckInDocking(string ShippingCode,string TruckLicense,string DockingNo)
        {
            var result = "";
            var Shipment = new ShipmentModel();
            Shipment.ShippingCode = ShippingCode;
            Shipment.TruckLicense = TruckLicense;
            Shipment.DockingNo = DockingNo;

            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Shipment), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/CheckCheckInDocking", jsonAdd).Result;

                if (response.IsSuccessStatusCode)
                {
                    // A non-success status leaves the result as an empty string, not an error text
                    // as in UpdateStatus, so an empty string covers both a failure and an empty
                    // reply.
                    result = JsonConvert.DeserializeObject<string>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        public async Task<bool> UpdateLoadingShipment(ShipmentModel Shipment)
        {
            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Shipment), Encoding.UTF8, "application/json");

                var response = client.PostAsync("Shipment/UpdateLoadingShipment", jsonAdd).Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Returns every docking record from Master/GetAllDocking, or an empty list when the
        /// request throws or gets a non-success status.
        /// </summary>
        public List<MstDockingModel> GetAllDocking()
        {
            var result = new List<MstDockingModel>();
            try
            {

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

                var response = client.GetAsync("Master/GetAllDocking").Result;

                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<List<MstDockingModel>>((response.Content.ReadAsStringAsync().Result));

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }


    

    }
}

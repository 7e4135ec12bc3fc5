/*
 * Calls the check-in and registration endpoints: driver lookup, day-off records, shipping points,
 * mobile check-in, return weighing, queue lookup by truck and safety data. Each method builds a
 * request on the inherited client, waits on it with .Result and deserializes the JSON body into
 * the return type. A non-success status or an exception is caught, and the method returns the
 * default it created at the start: an empty model, an empty list or false. GET methods and the
 * queue lookup reset the bearer header from Settings first; the other POSTs reuse whatever header
 * the client carries.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using TMS.Dto;
using System.Net.Http.Headers;

namespace CALRENIA.Services
{
    public class CheckInService : BaseService, ICheckInService
    {
        public CheckInService() : base() { }

        /// <summary>
        /// Packs the citizen id and shipping code into one encoded path segment. For example, "X|Y"
        /// is sent as "WHxZ". Returns an empty RegisterViewModel on any failure.
        /// </summary>
        public RegisterViewModel DriverCheckin(string citizenId, string shippingCode)
        {
            string encodePass = encodeUri(citizenId + "|" + shippingCode);
            RegisterViewModel Driver = new RegisterViewModel();

            try
            {
                // Reads the token from Settings at call time, so a token obtained after this
                // service was built is used. The header then stays on the client for later calls.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                HttpResponseMessage response = client.GetAsync("Register/GetDriverInfo/" + encodePass).Result;
                if (response.IsSuccessStatusCode)
                {
                    Driver = JsonConvert.DeserializeObject<RegisterViewModel>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return Driver;
        }

        /// <summary>
        /// Returns the day-off rows that match the posted search. The list is empty on failure, so
        /// an empty result does not tell "no rows" apart from an error.
        /// </summary>
        public List<DriverDayOffModel> LoadDriverDayOff(DriverDayOffSearchModel searchDriverDayOff)
        {
            List<DriverDayOffModel> driverDayOff = new List<DriverDayOffModel>();

            try
            {
                
                var data = new StringContent(JsonConvert.SerializeObject(searchDriverDayOff), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Register/LoadDriverDayOff", data).Result;

                
                if (response.IsSuccessStatusCode)
                {
                    driverDayOff = JsonConvert.DeserializeObject<List<DriverDayOffModel>>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return driverDayOff;
        }

        /// <summary>
        /// Saves one day-off record and returns the server's boolean; false also stands for any
        /// transport error or non-success status.
        /// </summary>
        public bool DriverDayOff(DriverDayOffModel driverDayOff)
        {
            var resultBool = false;


            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(driverDayOff), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Register/DriverDayOff", data).Result;

                if (response.IsSuccessStatusCode)
                {
                    resultBool = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

            return resultBool;
        }

        /// <summary>
        /// Sends the whole collection as one JSON array and gets back a single boolean for the
        /// batch, false on any failure.
        /// </summary>
        public bool DeleteDriverDayOff(IEnumerable<DriverDayOffModel> driverDayOff)
        {
            var resultBool = false;

            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(driverDayOff), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Register/DeleteDriverDayOff", data).Result;
                if (response.IsSuccessStatusCode)
                {
                    resultBool = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

            return resultBool;
        }

        /// <summary>
        /// Fetches all shipping points; the list is empty on failure.
        /// </summary>
        public List<MstShippingPointModel> GetShippingPoint()
        {
            List<MstShippingPointModel> shippingPoints = new List<MstShippingPointModel>();
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                HttpResponseMessage response = client.GetAsync("Register/GetShippingPoint").Result;
                if (response.IsSuccessStatusCode)
                {
                    shippingPoints = JsonConvert.DeserializeObject<List<MstShippingPointModel>>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return shippingPoints;
        }

        /// <summary>
        /// Posts the weighing record and returns the register view the server sends back, or a
        /// blank one on failure.
        /// </summary>
        public RegisterViewModel ReturnMobileCheckIn(WeightingModel WhightIn)
        {
            RegisterViewModel registerView = new RegisterViewModel();

            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(WhightIn), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Register/ReturnMobileCheckIn", data).Result;
                if (response.IsSuccessStatusCode)
                {
                    registerView = JsonConvert.DeserializeObject<RegisterViewModel>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }

            return registerView;

        }

        public bool CompleteReturn(int Id, double WeightOut)
        {
            var resultBool = false;

            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                // The id and outgoing weight travel as path segments. WeightOut is formatted with
                // the current culture, so 1250.5 becomes "1250.5" or "1250,5" depending on device
                // settings.
                HttpResponseMessage response = client.GetAsync($"Register/CompleteReturn/{Id}/{WeightOut}").Result;
                if (response.IsSuccessStatusCode)
                {
                    resultBool = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return resultBool;
        }

        /// <summary>
        /// Returns the register view from the server, or a blank one on failure.
        /// </summary>
        public RegisterViewModel MobileCheckIn(string driverCode, string shippingCode , string status , string scaleNo , double weight)
        {
            // Five values in a fixed order: driver code, shipping code, status, scale number,
            // weight. For example, "D1", "S1", "IN", "2" and 1500 give "D1|S1|IN|2|1500" before
            // encoding. A '|' inside a value would shift the fields when decodeUri splits the
            // text. The weight is formatted with the current culture.
            string encodePass = encodeUri(driverCode + "|" + shippingCode +"|" + status+"|"+ scaleNo+"|"+ weight);
            RegisterViewModel registerView = new RegisterViewModel();

            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                HttpResponseMessage response = client.GetAsync("Register/MobileCheckIn/" + encodePass).Result;
                if (response.IsSuccessStatusCode)
                {
                    registerView = JsonConvert.DeserializeObject<RegisterViewModel>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return registerView;

        }

        /// <summary>
        /// Puts the truck license and shipping code in a ShipmentSearchModel, so they go in the
        /// POST body rather than the URL. Returns a blank RegisterModel on failure.
        /// </summary>
        public RegisterModel GetQueuebyTruckLicense(string TruckLicense, string ShippingCode)
        {
            ShipmentSearchModel model = new ShipmentSearchModel();
            model.TruckLicense = TruckLicense;
            model.ShippingCode = ShippingCode;

            RegisterModel registerView = new RegisterModel();

            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                var data = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Register/GetQueuebyTruckLicense", data).Result;
                if (response.IsSuccessStatusCode)
                {
                    registerView = JsonConvert.DeserializeObject<RegisterModel>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return registerView;

        }

        /// <summary>
        /// Returns the server's boolean for the given check-in id; false also covers errors.
        /// </summary>
        public bool GetIMGCheckin(int id)
        {
            var images = false;
            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                HttpResponseMessage response = client.GetAsync($"Register/GetIMGCheckIn/{id}").Result;
                if (response.IsSuccessStatusCode)
                {
                    images = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return images;
        }

        /// <summary>
        /// Loads the list of day-off reasons; the list is empty on failure.
        /// </summary>
        public List<DayOffReasonModel> LoadAllReason()
        {
            List<DayOffReasonModel> dayOffReasonModels = new List<DayOffReasonModel>();

            try
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);
                HttpResponseMessage response = client.GetAsync("Register/LoadAllReason").Result;

                if (response.IsSuccessStatusCode)
                {
                    dayOffReasonModels = JsonConvert.DeserializeObject<List<DayOffReasonModel>>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return dayOffReasonModels;
        }

        /// <summary>
        /// Sends a model that holds only DriverLicense and replaces it with the server's reply. On
        /// failure the caller gets back that request model, with just the license filled in.
        /// </summary>
        public SafetyCheckedModel getDataCheckSafety(string DriverLicense)
        {
            SafetyCheckedModel safetyCheckedModel = new SafetyCheckedModel();
            safetyCheckedModel.DriverLicense = DriverLicense;
            try
            {

                var data = new StringContent(JsonConvert.SerializeObject(safetyCheckedModel), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Register/getDataCheckSafety", data).Result;


                if (response.IsSuccessStatusCode)
                {
                    safetyCheckedModel = JsonConvert.DeserializeObject<SafetyCheckedModel>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
            }

            return safetyCheckedModel;
        }

    }
}

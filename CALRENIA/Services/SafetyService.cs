/*
 * Reads the truck safety check list and saves a checked list through the HTTP client inherited
 * from BaseService, serializing with Json.NET. Both calls block on .Result until the response and
 * its body arrive. Both write any exception to the console and return their default instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using CALRENIA.Services;
using Newtonsoft.Json;
using TMS.Dto;

namespace TMS.Services
{
    public class SafetyService : BaseService, ISafetyService
    {
        public SafetyService() : base() { }

        public List<SafetyModel> GetCheckList()
        {
            var checkList = new List<SafetyModel>();
            try
            {
                // A non-success status or an exception returns the empty list created above, so
                // those cases give an empty list rather than null.
                HttpResponseMessage response = client.GetAsync("Safety/GetCheckList").Result;
                if (response.IsSuccessStatusCode)
                {
                    checkList = JsonConvert.DeserializeObject<List<SafetyModel>>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return checkList;
        }

        public bool SaveTruckCheckList(SafetyCheckedModel SafetyChecked)
        {
            var resultBool = false;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(SafetyChecked), Encoding.UTF8, "application/json");
                // Returns the server's JSON boolean; a non-success status or an exception gives
                // false.
                var response = client.PostAsync("Safety/SaveTruckCheckList", data).Result;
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
    }
}

/*
 * Reports a damaged delivery item to the server and returns its boolean reply.
 */
using TMS.Dto;
using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;

namespace CALRENIA.Services
{
    public class DamageService : BaseService, IDamageService
    {
        public DamageService() : base() { }

        public Boolean DamageCase(DeliveryItemModel Damage)
        {
            var resultBool = false;

            try
            {

                var data = new StringContent(JsonConvert.SerializeObject(Damage), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Delivery/DamageItem", data).Result;
                if (response.IsSuccessStatusCode)
                {
                    resultBool = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    // Only a non-success status touches the inherited Success flag. It is never
                    // set to true on success, and an exception leaves it unchanged, so only the
                    // return value covers every outcome.
                    Success = false;
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

            return resultBool;
        }
    }
}

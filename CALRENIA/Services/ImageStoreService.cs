/*
 * Posts image-store records for check-in, origin check-out and destination confirmation, and has a
 * GET that returns a boolean for a shipping code and shipment number. The methods that return
 * strings put errors in the text, while those that return bools turn every failure into false.
 * Client, headers and bearer token come from BaseService.
 */
using TMS.Dto;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;

namespace CALRENIA.Services
{
    public class ImageStoreService : BaseService, IImageStoreService
    {
        /// <summary>
        /// Uses the same endpoint as CheckOutOrigin but reads the body as a JSON string. It returns
        /// that string, the fixed text "Internal server Error" for any non-success status, or the
        /// exception message, so callers compare text to tell outcomes apart.
        /// </summary>
        public async Task<string> CheckOutOriginX(ImageStoreModel ImageStore)
        {
            string result = string.Empty;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(ImageStore), Encoding.UTF8, "application/json");
                var response = await client.PostAsync("ImageStore/CheckOutOrigin", data);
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
        /// Same pattern as CheckOutOriginX against the destination endpoint: the string reply on
        /// success, otherwise error text.
        /// </summary>
        public async Task<string> ConfirmDestination(ImageStoreModel ImageStore)
        {
            string result = string.Empty;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(ImageStore), Encoding.UTF8, "application/json");
                var response = await client.PostAsync("ImageStore/ConfirmDestination", data);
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
        /// Posts the same payload to the same endpoint as CheckOutOriginX but reads the reply as a
        /// JSON boolean, false on any failure.
        /// </summary>
        public async Task<bool> CheckOutOrigin(ImageStoreModel ImageStore)
        {
            var resultValue = false;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(ImageStore), Encoding.UTF8, "application/json");
                var response = await client.PostAsync("ImageStore/CheckOutOrigin", data);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();

                    resultValue = JsonConvert.DeserializeObject<bool>(result);
                }

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return resultValue;
        }

        /// <summary>
        /// Sends a RegisterModel rather than an ImageStoreModel. The post is waited on with .Result
        /// before the body is awaited; the result is false on any failure.
        /// </summary>
        public async Task<bool> CheckIn(RegisterModel Register)
        {
            var resultValue = false;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(Register), Encoding.UTF8, "application/json");
                var response = client.PostAsync("ImageStore/CheckIn", data).Result;
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    resultValue = JsonConvert.DeserializeObject<bool>(result);
                }

            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return resultValue;
        }

        public ImageStoreService() : base() { }

        public bool GetIMGLoading(string ShippingCode, string ShipmentNo)
        {
            bool img = false;
            try
            {
                // Puts the two codes into the path unchanged, without encodeUri, so a '/' in
                // either value would add a path segment. Returns false on failure.
                HttpResponseMessage response = client.GetAsync("ImageStore/GetIMGLoading/" + ShippingCode + "/" + ShipmentNo).Result;
                if (response.IsSuccessStatusCode)
                {
                    img = JsonConvert.DeserializeObject<bool>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return img;
        }
    }
}

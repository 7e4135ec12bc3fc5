/*
 * Sends an abnormal case record to the server as JSON and returns the server's boolean reply. The
 * HTTP client, its base address and its bearer header all come from the BaseService constructor.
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
    public class AbnormalService : BaseService, IAbnormalService
    {

        public async Task<bool> CreateCase(AbnormalModel CaseStore)
        {
            var resultValue = false;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(CaseStore), Encoding.UTF8, "application/json");
                // The post is waited on through .Result. A non-success status, an exception, or a
                // body that cannot be read as a boolean all leave the result false.
                var response = client.PostAsync("Abnormal/Create", data).Result;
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
    }
}

/*
 * Posts a pallet record as JSON to Pallet/PalletItem through the HTTP client inherited from
 * BaseService, and reads back a JSON boolean. A non-success status or any exception yields false,
 * so the caller cannot tell a refusal from a failed request.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TMS.Dto;

namespace CALRENIA.Services
{
    public class PalletService : BaseService, IPalletService
    {
        public PalletService() : base() { }

        public async Task<bool> PalletItem(PalletViewModel Pallet)
        {
            var result = false;

            try
            {
                var jsonAdd = new StringContent(JsonConvert.SerializeObject(Pallet), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("Pallet/PalletItem", jsonAdd);
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a bare JSON boolean; anything else throws, falls to the
                    // catch and leaves false.
                    result = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                var text = ex.Message;
            }

            return result;
        }
    }
}

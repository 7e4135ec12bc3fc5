/*
 * Calls the authorization endpoints: app version, user info for a login, device registration and
 * user-info updates. The constructor swaps the client built by BaseService for a bare one, so each
 * method sets the headers it needs itself. Those headers stay on the shared client, so they carry
 * into later calls on the same instance.
 */
using TMS.Dto;
using System;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http.Headers;

namespace CALRENIA.Services
{
    public class AuthorizService : BaseService, IAuthorizService
    {
        public AuthorizService() : base()
        {
            // Replaces the base client, dropping its default Accept and bearer headers; only the
            // base address and buffer limit are set on this one.
            client = new HttpClient();
            // A response larger than 256000 bytes cannot be buffered, and the request then throws.
            client.MaxResponseContentBufferSize = 256000;
            client.BaseAddress = new Uri(Settings.BaseURL);
        }

        public string GetAppVersion()
        {
            string verNumber = "";
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // There is no try/catch here, so a failed request reaches the caller as an exception
            // from .Result. A non-success status returns the empty string.
            HttpResponseMessage response = client.GetAsync("Authorize/GetAppVersion").Result;
            if (response.IsSuccessStatusCode)
            {
                // by calling .Result you are synchronously reading the result
                verNumber = JsonConvert.DeserializeObject<string>(response.Content.ReadAsStringAsync().Result);
            }
            return verNumber;
        }

        /// <summary>
        /// Posts only the name and password, with no device id, and disposes the response after
        /// reading it. A non-success status returns a blank UserLoginModel, not null.
        /// </summary>
        public UserLoginModel GetUserInfoX(string UserName, string Password)
        {
            UserLoginModel user = new UserLoginModel();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var credentials = new StringContent(JsonConvert.SerializeObject(new UserLoginModel { UserName = UserName, Password = Password }), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = client.PostAsync("Authorize/GetUserInfo", credentials).Result)
            {
                  if (response.IsSuccessStatusCode)
                  {
                      user = JsonConvert.DeserializeObject<UserLoginModel>(response.Content.ReadAsStringAsync().Result);
                  }
              }
            return user;
        }

        /// <summary>
        /// Same request as GetUserInfoX but it includes DeviceID. A non-success status writes a
        /// console line and still returns a blank model, so callers must check its fields to tell
        /// success from failure.
        /// </summary>
        public UserLoginModel GetUserInfo(string UserName, string Password , string deviceId)
        {
            UserLoginModel user = new UserLoginModel();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var credentials = new StringContent(JsonConvert.SerializeObject(new UserLoginModel { UserName = UserName, Password = Password, DeviceID = deviceId }), Encoding.UTF8, "application/json");
            var response = client.PostAsync("Authorize/GetUserInfo", credentials).Result;

            if (response.IsSuccessStatusCode)
            {
                user = JsonConvert.DeserializeObject<UserLoginModel>(response.Content.ReadAsStringAsync().Result);
            }
            else
            {
                Console.WriteLine("Internal server Error");
            }

            return user;
        }

        /// <summary>
        /// Registers a device token with a PUT. It returns an empty string on success, the fixed
        /// text "Internal server Error" for any non-success status, or the exception message, so an
        /// empty string is the only success signal.
        /// </summary>
        public async Task<string> RegisterDevice(string LoginName , string DeviceToken )
        {
            string retResult = string.Empty;
            // Clearing Accept here also removes it for later calls until a method adds it again.
            // The bearer token is read from Settings at call time.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.BearerToken);

            var PostParam = new { LoginName = LoginName , DeviceID = DeviceToken };
            try
            {
                
                var data = new StringContent(JsonConvert.SerializeObject(PostParam), Encoding.UTF8, "application/json");;
                var response = await client.PutAsync("Admin/RegisterDevice", data);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                }
                else
                {
                    retResult = "Internal server Error";
                }
            }
            catch (Exception ex)
            {
                retResult = ex.Message;
            }
            return retResult;
        }

        /// <summary>
        /// Returns the server's boolean, or false on a failure status, an exception or an
        /// unreadable body. It sets no headers and relies on whatever earlier calls left on the
        /// client.
        /// </summary>
        public async Task<bool> UpdateUserInfo(UserLoginModel UserInfo)
        {
            var resultValue = false;
            try
            {
                var data = new StringContent(JsonConvert.SerializeObject(UserInfo), Encoding.UTF8, "application/json");
                var response = client.PostAsync("Authorize/UpdateUserInfo", data).Result;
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

/*
 * Declares the login and account calls: app version, user lookup by credentials and device id,
 * device-token registration and profile update; only the last two are asynchronous.
 */
using System.Threading.Tasks;
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface IAuthorizService
    {
        string GetAppVersion();
        UserLoginModel GetUserInfo(string UserName, string Password, string deviceId);
        Task<string> RegisterDevice(string LoginName, string DeviceToken);
        Task<bool> UpdateUserInfo(UserLoginModel UserInfo);
    }
}

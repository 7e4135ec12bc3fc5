using System.Threading.Tasks;
using CALRENIA.Services;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class DriverProfileViewModel : BaseViewModel
    {
        public UserLoginModel UserInfo { get; } = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);

        public Task<bool> Save()
        {
            IAuthorizService authorizSvc = new AuthorizService();
            return authorizSvc.UpdateUserInfo(UserInfo);
        }
    }
}

/*
 * Shows the logged-in user's profile with the stored photo, or ProfileMan.png when there is none.
 * Save sends the edited UserLoginModel back through UpdateUserInfo.
 */
using System.IO;
using System.Threading.Tasks;
using CALRENIA.Services;
using TMS.Dto;
using Xamarin.Forms;

namespace CALRENIA.ViewModels
{
    public class DriverProfileViewModel : BaseViewModel
    {
        public UserLoginModel UserInfo { get; } = (UserLoginModel)App.GetApplicationProperty(App.UserInfo);
        /// <summary>
        /// A null or empty Picture falls back to the file; the factory builds a new MemoryStream
        /// each time the image loads.
        /// </summary>
        public ImageSource Picture => UserInfo.Picture?.Length > 0 ? ImageSource.FromStream(() => new MemoryStream(UserInfo.Picture)) : ImageSource.FromFile("ProfileMan.png");

        public Task<bool> Save()
        {
            IAuthorizService authorizSvc = new AuthorizService();
            return authorizSvc.UpdateUserInfo(UserInfo);
        }
    }
}

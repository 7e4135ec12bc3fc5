/*
 * Declares the calls that send ImageStoreModel or RegisterModel data for destination confirmation,
 * origin check-out and check-in, plus a synchronous loading-image check.
 */
using System.Threading.Tasks;
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface IImageStoreService
    {
        Task<string> ConfirmDestination(ImageStoreModel ImageStore);
        Task<bool> CheckOutOrigin(ImageStoreModel ImageStore);
        Task<bool> CheckIn(RegisterModel Register);
        bool GetIMGLoading(string ShippingCode, string ShipmentNo);
    }
}

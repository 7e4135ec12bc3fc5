/*
 * Declares the asynchronous call that posts a PalletViewModel; PalletService implements it.
 */
using System.Threading.Tasks;
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface IPalletService
    {
        Task<bool> PalletItem(PalletViewModel Pallet);
    }
}

/*
 * Declares the call that files an AbnormalModel case and returns a Task<bool>.
 */
using System.Threading.Tasks;
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface IAbnormalService
    {
        Task<bool> CreateCase(AbnormalModel CaseStore);
    }
}

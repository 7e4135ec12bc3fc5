/*
 * Declares the synchronous call that reports a damaged DeliveryItemModel, returning a bool.
 */
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface IDamageService
    {
        bool DamageCase(DeliveryItemModel Damage);
    }
}

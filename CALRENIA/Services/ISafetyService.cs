/*
 * Declares reading the truck safety check list and saving a checked list; SafetyService implements
 * both synchronously.
 */
using System.Collections.Generic;
using TMS.Dto;

namespace TMS.Services
{
    public interface ISafetyService
    {
        List<SafetyModel> GetCheckList();
        bool SaveTruckCheckList(SafetyCheckedModel SafetyChecked);
    }
}

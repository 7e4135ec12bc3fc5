/*
 * Declares the calls behind driver check-in at a shipping point, day-off records and their
 * reasons, weighing a returned truck, queue lookup, and the safety data for a driver license.
 * Every member returns its result directly rather than a Task, so a caller such as
 * DriverDayOffViewModel waits for each one to finish.
 */
using System.Collections.Generic;
using TMS.Dto;

namespace CALRENIA.Services
{
    public interface ICheckInService
    {
        RegisterViewModel DriverCheckin(string citizenId, string shippingCode);
        List<DriverDayOffModel> LoadDriverDayOff(DriverDayOffSearchModel searchDriverDayOff);
        bool DriverDayOff(DriverDayOffModel driverDayOff);
        /// <summary>
        /// Takes a sequence so several records can go in one call; DriverDayOffViewModel passes a
        /// one-element array.
        /// </summary>
        bool DeleteDriverDayOff(IEnumerable<DriverDayOffModel> driverDayOff);
        List<MstShippingPointModel> GetShippingPoint();
        RegisterViewModel ReturnMobileCheckIn(WeightingModel WhightIn);
        bool CompleteReturn(int Id, double WeightOut);
        RegisterViewModel MobileCheckIn(string driverCode, string shippingCode, string status, string scaleNo, double weight);
        RegisterModel GetQueuebyTruckLicense(string TruckLicense, string ShippingCode);
        bool GetIMGCheckin(int id);
        List<DayOffReasonModel> LoadAllReason();
        SafetyCheckedModel getDataCheckSafety(string DriverLicense);
    }
}

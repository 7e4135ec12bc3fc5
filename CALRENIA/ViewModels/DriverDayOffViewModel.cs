/*
 * Lists, adds and removes a driver's days off through ICheckInService, keyed by the citizen id
 * given to the constructor. All calls are synchronous: the constructor fetches the reasons and the
 * list at once. Save and Delete each reload the list after their call, whatever it returned, and
 * then pass that result back.
 */
using System;
using System.Collections.Generic;
using CALRENIA.Services;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class DriverDayOffViewModel : BaseViewModel
    {
        readonly ICheckInService checkInSvc = new CheckInService();
        List<DriverDayOffModel> dayOffs;
        /// <summary>
        /// Both dates start at today, so a new request spans one day until the driver changes them.
        /// </summary>
        DateTime startDate = DateTime.Today, endDate = DateTime.Today;
        public string CitizenId { get; }
        public List<DayOffReasonModel> Reasons { get; }
        public DayOffReasonModel SelectedReason { get; set; }
        public string Remark { get; set; }
        public DateTime StartDate { get { return startDate; } set { SetProperty(ref startDate, value); } }
        public DateTime EndDate { get { return endDate; } set { SetProperty(ref endDate, value); } }
        public List<DriverDayOffModel> DayOffs { get { return dayOffs; } set { SetProperty(ref dayOffs, value); } }

        public DriverDayOffViewModel(string citizenId)
        {
            CitizenId = citizenId;
            Reasons = checkInSvc.LoadAllReason();
            LoadDayOffs();
        }

        public void LoadDayOffs()
        {
            // Asks for records from today up to the same day next year, whatever StartDate and
            // EndDate hold.
            DayOffs = checkInSvc.LoadDriverDayOff(new DriverDayOffSearchModel { CitizenId = CitizenId, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) });
        }

        public bool Save()
        {
            // SelectedReason must be chosen before Save, otherwise reading its ReasonCode throws a
            // NullReferenceException.
            var saved = checkInSvc.DriverDayOff(new DriverDayOffModel { CitizenId = CitizenId, ReasonCode = SelectedReason.ReasonCode, Remark = Remark, StartDate = StartDate, EndDate = EndDate });
            LoadDayOffs();
            return saved;
        }

        public bool Delete(DriverDayOffModel dayOff)
        {
            // Wraps the single record in an array because the service takes a sequence.
            var deleted = checkInSvc.DeleteDriverDayOff(new[] { dayOff });
            LoadDayOffs();
            return deleted;
        }
    }
}

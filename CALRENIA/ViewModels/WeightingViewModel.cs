/*
 * Copies one WeightingModel into bindable properties for a weighing record: identifiers, driver,
 * in and out weights with their times, the weight difference and the shipment number.
 */
using System;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class WeightingViewModel : BaseViewModel
    {
        private string _weightNo;
        public string WeightNO
        {
            get => _weightNo;
            set { SetProperty(ref _weightNo, value); OnPropertyChanged(nameof(WeightNO)); }
        }

        private string _truckLicense;
        public string TruckLicense
        {
            get => _truckLicense;
            set { SetProperty(ref _truckLicense, value); OnPropertyChanged(nameof(TruckLicense)); }
        }

        private string _driverName;
        public string DriverName
        {
            get => _driverName;
            set { SetProperty(ref _driverName, value); OnPropertyChanged(nameof(DriverName)); }
        }

        private double _weightIn;
        public double WeightIn
        {
            get => _weightIn;
            set { SetProperty(ref _weightIn, value); OnPropertyChanged(nameof(WeightIn)); }
        }

        private DateTime _inTime;
        public DateTime InTime
        {
            get => _inTime;
            set { SetProperty(ref _inTime, value); OnPropertyChanged(nameof(InTime)); }
        }

        private double _weightOut;
        public double WeightOut
        {
            get => _weightOut;
            set { SetProperty(ref _weightOut, value); OnPropertyChanged(nameof(WeightOut)); }
        }

        private DateTime _outTime;
        public DateTime OutTime
        {
            get => _outTime;
            set { SetProperty(ref _outTime, value); OnPropertyChanged(nameof(OutTime)); }
        }

        /// <summary>
        /// Set separately from WeightIn and WeightOut; changing either one does not update it.
        /// </summary>
        private double _weightDiff;
        public double WeightDiff
        {
            get => _weightDiff;
            set { SetProperty(ref _weightDiff, value); OnPropertyChanged(nameof(WeightDiff)); }
        }

        private string _shipmentNo;
        public string ShipmentNo
        {
            get => _shipmentNo;
            set { SetProperty(ref _shipmentNo, value); OnPropertyChanged(nameof(ShipmentNo)); }
        }

        /// <summary>
        /// Names differ from the source: WeightNO comes from WeightingID and TruckLicense from
        /// TruckID. WeightDiff is copied from Diff, not computed from the two weights, so it
        /// matches them only if the source does. Fields are written directly, so no notifications
        /// fire here, and a null Weight throws NullReferenceException.
        /// </summary>
        public WeightingViewModel(WeightingModel Weight)
        {
            _weightNo = Weight.WeightingID;
            _truckLicense = Weight.TruckID;
            _driverName = Weight.Driver_Name;
            _weightIn = Weight.IN_Weight;
            _inTime = Weight.In_Time;
            _weightOut = Weight.OUT_Weight;
            _outTime = Weight.OUT_Time;
            _weightDiff = Weight.Diff;
            _shipmentNo = Weight.ShipmentNo;
        }
    }
}

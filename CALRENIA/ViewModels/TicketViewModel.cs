/*
 * Turns a TicketModel into bindable display fields. The wait is split into hours and minutes, and
 * the combined date-time text into separate date and time strings.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using TMS.Dto;
using CALRENIA.ViewModels.Popup;
using CALRENIA.Services;
using CALRENIA.Helpers;
using CALRENIA.Views;
using CALRENIA.Views.Popup;
using CALRENIA.Views.Camera;

namespace CALRENIA.ViewModels
{
    public class TicketViewModel : BaseViewModel
    {
        private string _ticketNo;
        public string TicketNo
        {
            get { return _ticketNo; }
            set { SetProperty(ref _ticketNo, value); OnPropertyChanged(nameof(TicketNo)); }
        }

        private string _dockingNo;
        public string DockingNo
        {
            get { return _dockingNo; }
            set { SetProperty(ref _dockingNo, value); OnPropertyChanged(nameof(DockingNo)); }
        }

        private int _seqNo;
        public int SeqNo
        {
            get { return _seqNo; }
            set { SetProperty(ref _seqNo, value); OnPropertyChanged(nameof(SeqNo)); }
        }

        private int _waitMinutes;
        public int WaitMinutes
        {
            get { return _waitMinutes; }
            set { SetProperty(ref _waitMinutes, value); OnPropertyChanged(nameof(WaitMinutes)); }
        }

        private int _waitHours;
        public int WaitHours
        {
            get { return _waitHours; }
            set { SetProperty(ref _waitHours, value); OnPropertyChanged(nameof(WaitHours)); }
        }

        private string _truckLicense;
        public string TruckLicense
        {
            get { return _truckLicense; }
            set { SetProperty(ref _truckLicense, value); OnPropertyChanged(nameof(TruckLicense)); }
        }

        private string _date;
        public string Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); OnPropertyChanged(nameof(Date)); }
        }

        private string _time;
        public string Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); OnPropertyChanged(nameof(Time)); }
        }

        /// <summary>
        /// Raw combined date-time text from the ticket. It is only parsed in the constructor and
        /// has no property.
        /// </summary>
        private string _dateTime;

        /// <summary>
        /// Writes the backing fields directly, so no change notifications fire during construction.
        /// </summary>
        public TicketViewModel(TicketModel ticket)
        {
            _ticketNo = ticket.TicketNo;
            _dockingNo = ticket.DockingNo;
            _seqNo = ticket.SeqNo;
            _dateTime = ticket.DateTime;
            _waitMinutes = ticket.Minutes;
            _truckLicense = ticket.TruckLicense;

            // Splits total minutes into whole hours and the remainder: 135 gives WaitHours 2 and
            // WaitMinutes 15. Below 60 the minutes stay as given and hours are 0.
            if (_waitMinutes >= 60)
            {
                _waitHours = _waitMinutes / 60;
                _waitMinutes = _waitMinutes % 60;
            }
            else
            {
                _waitHours = 0;
            }


            // Expects the date and time to be separated by a space. Text without one makes ary[1]
            // throw IndexOutOfRangeException, and a null DateTime throws even before that.
            string[] ary = _dateTime.Split(' ');

            _date = ary[0];

            // Drops the seconds by length: "14:30:00" (8 chars) gives "14:30", while a one-digit
            // hour such as "9:05:00" (7 chars) gives "9:05".
            if (ary[1].Length > 7)
            {
                _time = ary[1].Substring(0, 5);
            }
            else
            {
                _time = ary[1].Substring(0, 4);
            }
        }
    }
}

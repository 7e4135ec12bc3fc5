/*
 * Records the check-in and check-out at one location for a shipment, with the user, time and
 * position of each and a Direction string. Flags cover the origin and destination check steps and
 * the confirmation of quantity, picture, signature and document.
 */
using System;

namespace TMS.Dto
{
    public class CheckedPointModel
    {
        public string ShipmentNo { get; set; }
        public string LocationType { get; set; }
        public string LocationCode { get; set; }
        public string LocationName { get; set; }
        public string LocationAddr { get; set; }
        public string DriverLicense { get; set; }
        public string TruckLicense { get; set; }
        /// <summary>
        /// CheckinDate and CheckoutDate are non-nullable, so a check-out that has not happened
        /// reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime CheckinDate { get; set; }
        public string CheckinUser { get; set; }
        public double CheckinLatitude { get; set; }
        public double CheckinLongitude { get; set; }
        public DateTime CheckoutDate { get; set; }
        public string CheckoutUser { get; set; }
        public double CheckoutLatitude { get; set; }
        public double CheckoutLongitude { get; set; }
        public string Direction { get; set; }

        /// <summary>
        /// These eight flags are independent bools; nothing here requires check-out to follow
        /// check-in.
        /// </summary>
        public bool IsCheckInOrg { get; set; }
        public bool IsCheckOutOrg { get; set; }
        public bool IsCheckInDes { get; set; }
        public bool IsCheckOutDes { get; set; }
        public bool IsConfirmQty { get; set; }
        public bool IsConfirmPic { get; set; }
        public bool IsConfirmSig { get; set; }
        public bool IsConfirmDoc { get; set; }
        public string ColorCode { get; set; }
    }
}

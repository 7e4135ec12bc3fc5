/*
 * Gathers one truck registration: driver identity and name parts, shipping and carrier, truck,
 * register status and type, queue data, weighing figures, shipment, and check-in image and
 * position. The queue fields mirror those of QueueModel, so a single instance holds the
 * registration together with its queue entry. Dates are non-nullable DateTime values that stay at
 * DateTime.MinValue until set, while DateString and TimeString carry text forms. The constructor
 * starts ImageList empty.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
    public class RegisterModel
    {
        public string DriverCode { get; set; }

        public string DriverName { get; set; }


        public string NameTitle { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public int Id { get; set; }

        public int SeqNo { get; set; }

        public int QueueSeqNo { get; set; }

        public int QueueWait { get; set; }

        public string ShippingCode { get; set; }

        public string ShippingName { get; set; }

        public string CitizenId { get; set; }

        public string TruckType { get; set; }


        public string TruckLicense { get; set; }

        public string RegisterStatus { get; set; }

        public string RegisterType { get; set; }

        public string ShipmentName { get; set; }

        public DateTime RegisterDate { get; set; }

        public DateTime AssignDate { get; set; }

        public DateTime LoadingDate { get; set; }

        public DateTime CheckOutDate { get; set; }

        public string DateString { get; set; }

        public string TimeString { get; set; }

        public string TruckTypeName { get; set; }

        public string CarrierCode { get; set; }

        public string CarrierName { get; set; }

        public string Remark { get; set; }

        public string Telephone { get; set; }

        public string ScaleNo { get; set; }

        public double WeightIn { get; set; }

        public double WeightOut { get; set; }

        public string ShipmentNo { get; set; }

        public string ShipmentStatus { get; set; }

        public Guid QueueGuid { get; set; }

        public string QueueType { get; set; }


        public string QueueCode { get; set; }

        public string Location { get; set; }

        public string QueueStatus { get; set; }

        public DateTime InQueueDate { get; set; }

        public DateTime OnQueueDate { get; set; }

        public DateTime CompleteDate { get; set; }
        /// <summary>
        /// TotalTime, TotalTimeHr and TotalTimeMinute are three independent integers. This class
        /// does not derive any one of them from another.
        /// </summary>
        public int TotalTime { get; set; }
        public int TotalTimeHr { get; set; }
        public int TotalTimeMinute { get; set; }

        public string CheckinImage { get; set; }
        public string TruckCode { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings here, unlike the double fields in LocationModel, so
        /// numeric use needs parsing.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }

        public List<ImageDataModel> ImageList { get; set; }
        public RegisterModel()
        {
            ImageList = new List<ImageDataModel>();
        }
    }
}

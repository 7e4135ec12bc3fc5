/*
 * Report row for one safety check. It combines driver, truck, origin, carrier, sold-to and ship-to
 * details with shipment stage dates and picture counts. Only ImageList is initialised; every other
 * field keeps its type default.
 */
using System;
using System.Collections.Generic;

namespace TMS.Dto
{
	public class SafetyReportModel
	{
		/// <summary>
		/// CheckedId is the Guid form. CheckeId and CheckeIds below are separate strings, and this
		/// class does not keep them in step with it.
		/// </summary>
		public Guid CheckedId { get; set; }

		public string CheckeId { get; set; }

		public string CheckeIds { get; set; }

		public string DriverName { get; set; }

		public string DriverCode { get; set; }

		public string ShipmentStatus { get; set; }

		public string TruckTypeCode { get; set; }

		public string TruckTypeName { get; set; }

		public string OriginCode { get; set; }

		public string OriginName { get; set; }

		public string ShipmentNo { get; set; }

		public string TruckLicense { get; set; }

		public string CheckedUser { get; set; }

		public string CarrierCode { get; set; }

		public string CarrierName { get; set; }

		public string SoldtoCode { get; set; }

		public string SoldtoName { get; set; }


		public string ShiptoCode { get; set; }

		public string ShiptoName { get; set; }


		public string LicensePlate { get; set; }

		public string DriverLicense { get; set; }

		/// <summary>
		/// Quantity is text here, unlike the numeric quantities in the other models.
		/// </summary>
		public string Quantity { get; set; }



		public DateTime TenderedDate { get; set; }

		public DateTime AssignedDate { get; set; }

		public DateTime AcceptedDate { get; set; }

		public DateTime LoadedDate { get; set; }

		public DateTime UnLoadedDate { get; set; }

		public DateTime CompleteDate { get; set; }

		public DateTime CheckedDate { get; set; }

		/// <summary>
		/// String companion to CheckedDate; no formatting happens in this class.
		/// </summary>
		public string CheckedDateFormate { get; set; }

		public int TotalPic { get; set; }


		public int SumPicture { get; set; }


		public List<ImageDataModel> ImageList { get; set; }

		public SafetyReportModel()
		{
			ImageList = new List<ImageDataModel>();
		}

	}
}

/*
 * Flat report row for one shipment. It holds identity text, per-stage timestamps both as DateTime
 * values and as parallel string fields, integer stage counters and weights. The class has no
 * behaviour and does not derive from BaseModel. Its empty constructor leaves every string null,
 * every number zero and every DateTime at DateTime.MinValue until a caller fills them.
 */
using System;

namespace TMS.Dto
{
	public class ReportPerfomanceModel
	{
		public string ShipmentNo { get; set; }
		
		public string ScaleNo { get; set; }

		public string ShippingName { get; set; }

		public string TruckLicense { get; set; }

		public string TruckType { get; set; }

		public string TruckTypeName { get; set; }

		public string ShipmentStatus { get; set; }

		public string ShipmentName { get; set; }

		public string DeliveryStatus { get; set; }

		public string FullName { get; set; }

		public string CarrierCode { get; set; }

		public string CarrierName { get; set; }

		public string SoldToCode { get; set; }

		public string SoldToName { get; set; }

		/// <summary>
		/// Each DateTime here is a value type, so an unset stage reads as DateTime.MinValue rather
		/// than null. The matching ...String property below is a separate field, and this class
		/// does not derive it from the DateTime.
		/// </summary>
		public DateTime RegisterDate { get; set; }

		public DateTime CreatedDate { get; set; }

		public DateTime AssignDate { get; set; }

		public DateTime CheckIn { get; set; }

		public DateTime LoadingDate { get; set; }

		public DateTime LoadedDate { get; set; }

		public DateTime InvoiceDate { get; set; }

		public DateTime CheckOut { get; set; }

		public DateTime LastStatusDate { get; set; }

		public string ShipToCode { get; set; }

		public string ShipToName { get; set; }

		public DateTime CheckInShipto { get; set; }

		public DateTime UnLoadedDate { get; set; }

		public DateTime CompleteDate { get; set; }

		public string RegisterDateString { get; set; }

		public string CreatedDateString { get; set; }

		public string AssignDateString { get; set; }

		public string SequenceDateString { get; set; }

		public string CheckInString { get; set; }

		public string LoadingDateString { get; set; }

		public string LoadedDateString { get; set; }

		public string InvoiceDateString { get; set; }

		public string CheckOutString { get; set; }

		public string LastStatusDateString { get; set; }

		public string CheckInShiptoString { get; set; }

		public string UnLoadedDateString { get; set; }

		public string CompleteDateString { get; set; }

		/// <summary>
		/// These counters are plain ints that start at zero. Nothing in the class sums them or
		/// checks them against TotalFactory or TotalShipto.
		/// </summary>
		public int TotalFactory { get; set; }

		public int WaitAssign { get; set; }

		public int WaitCheckIn { get; set; }

		public int WaitLoading { get; set; }

		public int Loading { get; set; }

		public int WaitInvoice { get; set; }

		public int WaitWeightOut { get; set; }

		public int Intransit { get; set; }

		public int WaitLoadingShipto { get; set; }

		public int LoadingShipto { get; set; }

		public int TotalShipto { get; set; }

		public string ShipToType { get; set; }


		public string CitizenId { get; set; }

		public string ProductGroup { get; set; }

		/// <summary>
		/// Weights are decimal. HavyWeight and DPWeight are independent of LightWeight here, and no
		/// difference between them is computed.
		/// </summary>
		public decimal LightWeight { get; set; }
		public decimal HavyWeight { get; set; }
		public decimal DPWeight { get; set; }

		public string ReasonRemark { get; set; }

		public ReportPerfomanceModel() 
		{ 
		}
	}
}

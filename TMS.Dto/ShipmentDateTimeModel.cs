/*
 * Per-shipment timing row that keeps some stage times as DateTime and others as strings, plus
 * integer stage counters and a light weight. Nothing is computed or initialised, so DateTime
 * fields read DateTime.MinValue and counters read zero until filled.
 */
using System;

namespace TMS.Dto
{
	public class ShipmentDateTimeModel : BaseModel
	{
		public string ScaleNo { get; set; }
		
		public string TruckLicense { get; set; }
		
		public string TruckTypeName { get; set; }

		public decimal LightWeight { get; set; }

		public int TotalFactory { get; set; }

		public string ShipmentStatus { get; set; }

		public DateTime CheckIn { get; set; }
		/// <summary>
		/// WeigthIn is a string while CheckIn above is a DateTime; the class does not relate the
		/// two.
		/// </summary>
		public string WeigthIn { get; set; }

		public string DpNo { get; set; }

		public string Cust_name { get; set; }

		public string DriverName { get; set; }

		/// <summary>
		/// These date fields are strings, unlike the DateTime stage fields further down.
		/// </summary>
		public string RegisterDate { get; set; }


		public string ShiptoDate { get; set; }

		public string AssignedDate { get; set; }

		public string LoadingedDate { get; set; }

		public string LoadDate { get; set; }

		public string CheckedOut { get; set; }



		public DateTime LoadingDate { get; set; }

		public DateTime UnLoadedDate { get; set; }

		public DateTime IntransitDate { get; set; }

		public DateTime LoadedDate { get; set; }

		public DateTime LastStatusDate { get; set; }

		public DateTime CompleteDate { get; set; }

		public DateTime CheckOut { get; set; }

		public DateTime InvoiceDate { get; set; }



		public int WaitLoading { get; set; }

		public int Loading { get; set; }

		public int WaitWeightOut { get; set; }

		public int WaitAssign { get; set; }

		public int WaitCheckIn { get; set; }

		public int WaitInvoice { get; set; }

		public int WaitShipTo { get; set; }

		public int Total { get; set; }

		/// <summary>
		/// Note and Billing are ints, not text.
		/// </summary>
		public int Note { get; set; }
		public int Billing { get; set; }

		public string ShipmentName { get; set; }
		public string ShipmentNo { get; set; }

		public ShipmentDateTimeModel()
		{ 
		}
	}
}

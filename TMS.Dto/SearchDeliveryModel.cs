/*
 * Delivery search filter made only of strings, with no constructor, so any filter left unset is
 * null.
 */
namespace TMS.Dto
{
	public class SearchDeliveryModel
	{
			/// <summary>
			/// SAPGIDateFr and SAPGIDateTo are text; nothing here parses them or checks their
			/// order.
			/// </summary>
			public string SAPGIDateFr { get; set; }

			public string SAPGIDateTo { get; set; }

			public string SoldToCode { get; set; }

			public string DeliveryStatus { get; set; }

			public string SalesOrderNo { get; set; }

			/// <summary>
			/// Fields with plural names, such as DeliveryKeys, ShipmentNos and ShippingCodes, are
			/// single strings, not collections.
			/// </summary>
			public string DeliveryKeys { get; set; }

			public string ShipmentNos { get; set; }

			public string PurOrderNos { get; set; }

			public string ShipToCode { get; set; }

			public string CustomerCode { get; set; }

			public string ZoneCode { get; set; }

			public string ShippingCode { get; set; }

		public string ShippingCodes { get; set; }

		public string ShippingKeys { get; set; }

		public string DestinationZone { get; set; }
			public string CarrierCode { get; set; }
	}
}

/*
 * Shipment search criteria, all optional. Every field is a string except RegisterId, and there is
 * no constructor, so unset criteria are null, or zero for RegisterId.
 */
namespace TMS.Dto
{
	public class ShipmentSearchModel
	{
		public string ShipmentNo { get; set; }

		public string ShippingCode { get; set; }

		/// <summary>
		/// TruckRegisterId is text here, while RegisterId below is an int; the two are separate
		/// fields.
		/// </summary>
		public string TruckRegisterId { get; set; }

		public string DriverName { get; set; }

		/// <summary>
		/// Date bounds are strings in Fr/To pairs; nothing here parses them or enforces their
		/// order.
		/// </summary>
		public string DueDateFr { get; set; }

		public string DueDateTo { get; set; }

		public string CustomerCode { get; set; }

		public string TruckTypeCode { get; set; }

		public string ShipToCode { get; set; }

		public string DriverCode { get; set; }

		public string DeliverNo { get; set; }

		public string OrderNo { get; set; }

		public string OrderId { get; set; }

		public string TruckLicense { get; set; }

		public string ShipmentDateFr { get; set; }

		public string ShipmentDateTo { get; set; }

		public string DeliveryDateFr { get; set; }

		public string DeliveryDateTo { get; set; }

		public string ShipmentStatus { get; set; }
		public string ShipmentStatusNew { get; set; }

		
		public string FileName { get; set; }

		public string Carrier { get; set; }

		public string TruckType { get; set; }

		public int RegisterId { get; set; }

        public string RemarkUpdate { get; set; }
        public string ScaleNo { get; set; }
		public string PicType { get; set; }
		public string OptimizeNo { get; set; }

	}
}

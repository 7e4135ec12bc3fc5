/*
 * One order line in an optimisation job. It links optimisation, shipment and order numbers to the
 * sold-to, ship-to and material, with the balance quantity and product group.
 */
namespace TMS.Dto
{
	public class TruckOptimizeAutoJobDetailModel
	{
		public string ShippingCode { get; set; }

		public string ShippingName { get; set; }

		public string OptimizeNo { get; set; }

		public string ShipmentNo { get; set; }

		public string OrderId { get; set; }

		public string OrderNo { get; set; }

		public int ItemNo { get; set; }

		public string DueDate { get; set; }

		public string SoldToCode { get; set; }

		public string SoldToName { get; set; }


		public string ShipToCode { get; set; }

		public string ShipToName { get; set; }

		public string MaterialCode { get; set; }

		public string MaterialName { get; set; }

		public string OldMatCode { get; set; }

		/// <summary>
		/// BalanceQty is decimal and carries no unit; QtyUnit names its unit as text. OldMatCode is
		/// kept apart from MaterialCode, with no mapping between them here.
		/// </summary>
		public decimal BalanceQty { get; set; }

		public string QtyUnit { get; set; }

		public string ProductGroup { get; set; }

		public TruckOptimizeAutoJobDetailModel() 
		{ 
		}

	}
}

/*
 * View model that pairs one selected shipment with a list of shipments; both are created up front,
 * so neither is null.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
	public class TruckLoadingViewModel
	{
		public ShipmentModel Shipment { get; set; }

		public IEnumerable<ShipmentModel> Shipments{ get; set; }

		public TruckLoadingViewModel()
		{
			Shipment = new ShipmentModel();
			Shipments = new List<ShipmentModel>();
		}
	}
}

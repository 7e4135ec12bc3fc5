/*
 * Bundles one optimisation run's truck type, shipping code and run number with three shipment
 * sequences: Shipments, ShipmentsBox and ShipmentsSheet.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class AutoJobOptimizeViewModel
    {
        public string TruckTypeCode { get; set; }
        public string TruckTypeName { get; set; }
        public string ShippingCode { get; set; }
        public string OptimizeNo { get; set; }
        public string StringSM { get; set; }
        public IEnumerable<ShipmentModel> Shipments { get; set; }
        public IEnumerable<ShipmentModel> ShipmentsBox { get; set; }
        public IEnumerable<ShipmentModel> ShipmentsSheet { get; set; }

        /// <summary>
        /// Each sequence starts as an empty list, so callers can enumerate it or count it before
        /// anything is assigned.
        /// </summary>
        public AutoJobOptimizeViewModel()
        {
            Shipments = new List<ShipmentModel>();
            ShipmentsBox = new List<ShipmentModel>();
            ShipmentsSheet = new List<ShipmentModel>();
        }
    }
}

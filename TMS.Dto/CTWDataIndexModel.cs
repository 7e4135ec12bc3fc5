/*
 * Gathers the figures for one cluster's index view: one summary, shipping points, truck supply per
 * shipping point, actual against total shipments per truck type, an order/supply grid and four
 * whole-number percentages.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class CTWDataIndexModel
    {
        public string ClusterChild { get; set; }
        public CTWIndexSummaryModel Summary { get; set; }
        public List<MstShippingPointModel> ShippingPoints { get; set; }
        public List<CTWIndexTruckSupplyModel> TruckSupply { get; set; }
        public List<CTWIndexTruckActualModel> TruckActual { get; set; }
        public List<CTWIndexOrderSupplyModel> OrderSupply { get; set; }
        public int PercentAccepted { get; set; }
        public int PercentShipmet { get; set; }
        public int PercentOrder { get; set; }
        public int PercentCommit { get; set; }

        /// <summary>
        /// ShippingPoints is left null here, while Summary and the other lists start empty, so
        /// readers must null-check it or assign it first.
        /// </summary>
        public CTWDataIndexModel()
        {
            Summary = new CTWIndexSummaryModel();
            TruckSupply = new List<CTWIndexTruckSupplyModel>();
            TruckActual = new List<CTWIndexTruckActualModel>();
            OrderSupply = new List<CTWIndexOrderSupplyModel>();
        }

    }
}

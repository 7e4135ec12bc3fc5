/*
 * Holds one page's data: summary rows per due date, order/supply rows and shipping points.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class CTWDataPage1
    {
        

        public List<CTWSummaryPage1> Summary { get; set; }
        public List<CTWOrderSupplyPage1> OrderSupply { get; set; }
        public List<MstShippingPointModel> ShippingPoints { get; set; }

        /// <summary>
        /// All three lists start empty, so a page with no rows still enumerates without null
        /// checks.
        /// </summary>
        public CTWDataPage1()
        {
            Summary= new List<CTWSummaryPage1>();
            OrderSupply= new List<CTWOrderSupplyPage1>();
            ShippingPoints= new List<MstShippingPointModel>();
        }

    }
}

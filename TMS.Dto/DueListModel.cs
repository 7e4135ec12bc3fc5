/*
 * Carries one order line of a due list: order and item identity, sold-to and ship-to parties,
 * material, quantities and weights, stock, planning and shipment fields. It only holds data. No
 * member computes or checks anything, so related values such as the quantity fields or the
 * due-date forms are set and kept consistent by whatever code fills the object. There is no
 * constructor, so every string starts null, numeric fields start at zero and DueDateTime starts at
 * DateTime.MinValue.
 */
using System;

namespace TMS.Dto
{
    public class DueListModel : BaseModel
    {
        public string OrderId { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        /// <summary>
        /// The due date travels as text here, and its format is decided by the code that fills it.
        /// DueDateString and DueDateTime further down are separate values that this class does not
        /// derive from this one.
        /// </summary>
        public string DueDate { get; set; }
        public string OrderType { get; set; }
        public string SaleOrg { get; set; }
        public string OrderNo { get; set; }
        public int ItemNo { get; set; }
        public string SoldToCode { get; set; }
        public string SoldToName { get; set; }
        public string RouteCode { get; set; }
        public string PlantCode { get; set; }
        public string OrderDate { get; set; }
        public string HeaderNote { get; set; }
        public string ShipToCode { get; set; }
        public string ShipToName { get; set; }
        public string ShipToAddr { get; set; }
        public string ShipToPost { get; set; }
        public string SLocCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public string OldMaterial { get; set; }
        public string CustomerPO { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// Quantities and weights are decimal, so sums over many lines keep exact decimal digits
        /// without binary rounding error. Their units travel separately in QtyUnit and WeightUnit.
        /// </summary>
        public decimal OrderQty { get; set; }
        public decimal GrossWeight { get; set; }
        public decimal DeliveryQty { get; set; }
        public decimal DeliveryWeight { get; set; }
        public decimal BalanceQty { get; set; }
        public decimal TotalDeliveryQty { get; set; }
        public decimal DeliverQty { get; set; }
        public decimal RemainQty { get; set; }
        public decimal BalanceWeight { get; set; }
        public decimal StockQty { get; set; }
        public decimal StockWeight { get; set; }
        public decimal Average { get; set; }
        public string QtyUnit { get; set; }
        public string WeightUnit { get; set; }
        public string PH2 { get; set; }
        public string PH3 { get; set; }
        public string PH6 { get; set; }
        public string ItemText { get; set; }
        public string UnloadPoint { get; set; }
        public string PercentPlus { get; set; }
        public string PercentMinus { get; set; }

        public string PlanStatus { get; set; }

        public string DueListStatus { get; set; }

        public string BOM { get; set; }
        public string DueTime { get; set; }
        public string ZoneGroup { get; set; }
        public string ShipType { get; set; }
        public string AltShipType { get; set; }

        public int BoxPallet { get; set; }

        public string ProcessSeq { get; set; }
        public string RequireDelvDate { get; set; }
        public string ConfirmProdDate { get; set; }
        public int OrderableSeq { get; set; }

        public string ProductStatus { get; set; }
        public string ProductGroup { get; set; }

        public string RequireRemark { get; set; }

        public string OrderStatus { get; set; }

        public string ShipmentNo { get; set; }
        public string TruckLicense { get; set; }
        public string WeightingId { get; set; }

        public string DueDateString { get; set; }

        /// <summary>
        /// DateTime is not nullable here, so an unset due date shows as DateTime.MinValue and not
        /// as null. Allow for that before comparing or sorting.
        /// </summary>
        public DateTime DueDateTime { get; set; }

        public int Seq { get; set; }
    }


}

/*
 * Holds one flat record for automatic truck-load optimization. It combines truck, stack, pallet,
 * box, sales-order and delivery fields in one class that has only auto-properties and no behavior.
 * Most values are strings, including dimensions, weights and coordinates, so any code that does
 * arithmetic on them must parse them first. The order-side quantities and weights are decimal, and
 * two counts are int.
 */
namespace TMS.Dto
{
    /// <summary>
    /// There is no constructor, so every string property starts as null and every numeric one
    /// starts at zero until a caller sets it. A reader cannot tell an unset quantity from a real
    /// zero.
    /// </summary>
    public class TruckOptimizeAutoJobModel
    {

        public string ShippingCode { get; set; }
        public string OptimizeNo { get; set; }
        
        /// <summary>
        /// The truck dimensions and TotalWeight are strings, so a width such as "2.4" must be
        /// parsed before it can be compared with the pallet, stack or box dimensions below.
        /// </summary>
        public string TruckId { get; set; }
        public string TruckIndex { get; set; }
        public string TruckType { get; set; }
        public string TruckWidth { get; set; }
        public string TruckLenght { get; set; }
        public string TruckHeight { get; set; }
        public string TotalWeight { get; set; }

        public string ShipTo { get; set; }
        public string StackID { get; set; }
        public string MaterialNo { get; set; }
        public string PCs { get; set; }
        public string Mat_TMS_index { get; set; }
        /// <summary>
        /// oriX, oriY and oriZ are stored as strings like the dimensions, so they need the same
        /// parsing before they can be used as numbers.
        /// </summary>
        public string oriX { get; set; }
        public string oriY { get; set; }
        public string oriZ { get; set; }
        public string So { get; set; }
        public string SoItem { get; set; }
        public string MaterialFromSaleOrder { get; set; }

        public string shiptoName1 { get; set; }
        public string shiptoName2 { get; set; }
        public string UnloadingPoint { get; set; }
        public string ItemNote { get; set; }
        public string PalletWidth { get; set; }
        public string PalletLength { get; set; }
        public string PalletHeight { get; set; }
        public string StackWidth { get; set; }
        public string StackLenght { get; set; }
        public string StackHeight { get; set; }
        public string BoxWidth { get; set; }
        public string BoxLenght { get; set; }
        public string BoxHeight { get; set; }
        public string StackDirection { get; set; }

        public string ProductCode { get; set; }
        public string PalletRunNo { get; set; }
        public string PalletTotal { get; set; }
        public string DueDate { get; set; }
        public string DueTime { get; set; }
        public string Stackable { get; set; }
        public string Plant { get; set; }
        public string OrderId { get; set; }

        public string TruckLicense { get; set; }
        public string Weight { get; set; }
        public string VolumnUtilize { get; set; }
        public string TruckTypeCode { get; set; }
        public string TruckTypeName { get; set; }
        public string ProductGroup { get; set; }
        public string CitizenId { get; set; }
        /// <summary>
        /// TotalPallet is an int, while PalletTotal above is a string. They are separate
        /// properties, and nothing here keeps them in step.
        /// </summary>
        public int TotalPallet { get; set; }
        public string RouteCode { get; set; }
        public string ShippingName { get; set; }
        public string SoldToCode { get; set; }
        public string SoldToName { get; set; }
        public string OrderType { get; set; }
        public string HeaderNote { get; set; }
        public string ShipToCode { get; set; }
        public string ShipToName { get; set; }
        public string UnloadPoint { get; set; }
        public string MaterialName { get; set; }
        public decimal OrderQty { get; set; }
        public decimal GrossWeight { get; set; }
        public string BatchNo { get; set; }
        public decimal DeliveryQty { get; set; }
        public decimal DeliveryWeight { get; set; }
        public string WeightUnit { get; set; }
        public string SLocCode { get; set; }
        public decimal BalanceQty { get; set; }
        public decimal BalanceWeight { get; set; }
        public decimal StockQty { get; set; }
        public decimal StockWeight { get; set; }
        public string CustomerPO { get; set; }
        public string QtyUnit { get; set; }
        public string PH2 { get; set; }
        public string PH3 { get; set; }
        public string PH6 { get; set; }
        /// <summary>
        /// DeliverQty is an int, while DeliveryQty, RemainQty and TotalDeliveryQty are decimal. An
        /// explicit cast from one of them truncates, so 2.5 becomes 2.
        /// </summary>
        public int DeliverQty { get; set; }
        public decimal RemainQty { get; set; }
        public decimal TotalDeliveryQty { get; set; }
    }
}

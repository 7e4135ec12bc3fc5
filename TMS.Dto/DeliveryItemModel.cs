/*
 * One delivery line item: order and delivery references, material and batch, quantities and
 * weights for order, delivery, balance and stock, product hierarchy codes, damage counts, and the
 * pallets loaded for it.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class DeliveryItemModel
    {
        public string ShippingCode { get; set; }
        public string OrderId { get; set; }
        public string DeliveryNo { get; set; }
        public int ItemNo { get; set; }
        public string OrderNo { get; set; }
        public string PlantCode { get; set; }
        public string SLocCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public string TruckLicense { get; set; }
        public string CitizenId { get; set; }

        public string ShipmentNo { get; set; }
        public string ShipmentStatus { get; set; }
        public string ProductGroup { get; set; }
        /// <summary>
        /// LoadQty, TotalLoadQty and DamageQty are ints while the other quantities and weights are
        /// decimals, so arithmetic that mixes them yields decimal.
        /// </summary>
        public int LoadQty { get; set; }
        public decimal OrderQty { get; set; }
        public decimal GrossWeight { get; set; }
        public string OldMatCode { get; set; }
        public string BatchNo { get; set; }
        public decimal DeliveryQty { get; set; }
        public decimal DeliveryWeight { get; set; }
        public decimal BalanceQty { get; set; }
        /// <summary>
        /// BalanceQtyOld is a separate field; nothing here keeps it in step with BalanceQty.
        /// </summary>
        public decimal BalanceQtyOld { get; set; }
        public decimal BalanceWeight { get; set; }
        public decimal StockQty { get; set; }
        public decimal StockWeight { get; set; }

        public string CustomerPO { get; set; }
        public string PH2 { get; set; }
        public string PH3 { get; set; }
        public string PH6 { get; set; }
        public string QtyUnit { get; set; }
        public string WeightUnit { get; set; }

        public int TotalLoadQty { get; set; }
        public decimal UnitQuantity { get; set; }
        public string QuantityUnit { get; set; }
       
        public int DamageQty { get; set; }
        public string DamageUnit { get; set; }
        public string ItemCode { get; set; }
        public string ItemText { get; set; }
        public string DeliveryItem { get; set; }
        /// <summary>
        /// PalletRunNo is a single string on the item, separate from the run number held on each
        /// pallet in DeliveryPallets.
        /// </summary>
        public string PalletRunNo { get; set; }
        public List<DeliveryPalletModel> DeliveryPallets { get; set; }
        /// <summary>
        /// DeliveryPallets starts as an empty list, so pallets can be added straight away without a
        /// null check.
        /// </summary>
        public DeliveryItemModel()
        {
            DeliveryPallets = new List<DeliveryPalletModel>();
        }



    }
}

/*
 * One pallet record for a delivery: run number, total, piece count, dimensions and three origin
 * coordinates. All of them are strings, so they need parsing before any arithmetic.
 */
namespace TMS.Dto
{
    public class DeliveryPalletModel
    {
        public string ShippingCode { get; set; }
        public string DeliveryNo { get; set; }
        public string OrderId { get; set; }
        public string PalletRunNo { get; set; }
        public string PalletTotal { get; set; }
        public string PCs { get; set; }
        public string PalletWidth { get; set; }
        public string PalletLength { get; set; }
        public string PalletHeight { get; set; }
        public string oriX { get; set; }
        public string oriY { get; set; }
        public string oriZ { get; set; }


    }
}

/*
 * Holds one line tied to a weighing record by WeightingID. The line has customer and ship-to
 * details, an integer distance, and two double weights, Weight_Dp and Weight_Sp.
 */
namespace TMS.Dto
{
    public class WeightingDPModel
    {
        public string ShippingCode { get; set; }
        public string WeightingID { get; set; }
        public string DpNo { get; set; }
        public string SoldTo { get; set; }
        public string Cust_code { get; set; }
        public string Cust_name { get; set; }
        public string Shipto { get; set; }
        public string Shipto_detail { get; set; }
        public int distance { get; set; }
        public double Weight_Dp { get; set; }
        public double Weight_Sp { get; set; }
    }
}

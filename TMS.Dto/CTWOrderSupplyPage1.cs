/*
 * One order/supply grid row keyed by the CIP and TRUCK strings, with integer counts. It mirrors
 * CTWIndexOrderSupplyModel field for field, but the two types are not convertible.
 */
namespace TMS.Dto
{
    public class CTWOrderSupplyPage1
    {
        public string CIP { get; set; }
        public string TRUCK { get; set; }
        public int ORDER { get; set; }
        public int COMPLETE { get; set; }
        public int ACCEPTED { get; set; }
        public int PENDING { get; set; }
        public int AVAILABLE { get; set; }
        public int FORCAST { get; set; }
        public int COMMIT { get; set; }
        public int SUPPLY { get; set; }
        public int DIFF { get; set; }
    }
}

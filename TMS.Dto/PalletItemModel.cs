/*
 * Pairs a pallet type with a quantity held as a double.
 */
namespace TMS.Dto
{
    public class PalletItemModel
    {
        public string PalletType { get; set; }
        public double Quantity { get; set; }
    }
}

/*
 * Pairs a material code with a quantity, held as a double.
 */
namespace TMS.Dto
{
	public class ReturnItemModel
	{
		public string MaterialCode { get; set; }

		public double Quantity { get; set; }

		public ReturnItemModel()
		{ 
		}
	}
}

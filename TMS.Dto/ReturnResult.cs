/*
 * Outcome of a return operation, carrying status text, identifiers and three item lists for
 * returns, pallets and images.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
	public class ReturnResult : BaseModel
	{
		public bool IsSuccess { get; set; }

		public string ReturnCode { get; set; }

		public string ReturnMesg { get; set; }

		public int RegisterId { get; set; }

		public string ReferenceNo { get; set; }

		public string ShippingCode { get; set; }

		public List<ReturnItemModel> Returns { get; set; }

		public List<PalletItemModel> Pallets { get; set; }

		public List<ImageDataModel> ImageList { get; set; }

		/// <summary>
		/// The lists start empty so callers can Add without a null check. IsSuccess starts false
		/// and ReturnMesg empty, while ReturnCode and ReferenceNo stay null.
		/// </summary>
		public ReturnResult() : base()
		{
			Returns = new List<ReturnItemModel>();
			Pallets = new List<PalletItemModel>();
			ImageList = new List<ImageDataModel>();
			IsSuccess = false;
			ReturnMesg = string.Empty;
		}
	}
}

/*
 * Records a truck amount for a carrier, shipping point, truck type and zone across a date range
 * held as text.
 */
namespace TMS.Dto
{
	public class TruckCommitModel : BaseModel
	{
		public int Id { get; set; }
		public string CarrierCode { get; set; }
		public string CarrierName { get; set; }
		public string ShippingCode { get; set; }
		public string ShippingName { get; set; }
		public string TruckTypeCode { get; set; }
		public string TruckTypeName { get; set; }
		public string ZoneCode { get; set; }
		public string CommitDateFr { get; set; }
		public string CommitDateTo { get; set; }
		/// <summary>
		/// TruckAmount is an int that starts at zero; nothing here checks it against the date
		/// range.
		/// </summary>
		public int TruckAmount { get; set; }
		public TruckCommitModel() 
		{ 
		}
	}
}

/*
 * Queue ticket that ties a ticket number and sequence to a dock, a truck and a time.
 */
namespace TMS.Dto
{
	public class TicketModel : BaseModel
	{
		public string TicketNo { get; set; }

		public string DockingNo { get; set; }

		public int SeqNo { get; set; }

		/// <summary>
		/// DateTime here is a string property, not System.DateTime.
		/// </summary>
		public string DateTime { get; set; }

		public int Minutes { get; set; }

		public string TruckLicense { get; set; }	
			

		public TicketModel() 
		{ 
		}

	}
}

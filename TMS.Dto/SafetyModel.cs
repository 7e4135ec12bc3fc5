/*
 * One safety checklist item, scoped by fleet, system, pickup point, truck type and freight group,
 * with flags for grouping, checking and picture capture.
 */
namespace TMS.Dto
{
	public class SafetyModel : BaseModel
	{
		public string FleetId { get; set; }
		public string SystemId { get; set; }

		public string PickupPoint { get; set; }
		public string TruckType { get; set; }
		public string FreightGroup { get; set; }
		public string SafetyId { get; set; }

		public string Description { get; set; }

		public string GroupId { get; set; }

		public string GroupName { get; set; }

		public bool IsShowGroup { get; set; }

		public bool IsChecked { get; set; }

		public bool TakePicture { get; set; }

		public bool IsMajor { get; set; }

		public string Frequency { get; set; }



		public bool IsPicture { get; set; }

		public bool IsWarning { get; set; }

		/// <summary>
		/// Nothing is initialised here: strings stay null and every flag starts false.
		/// </summary>
		public SafetyModel()
		{ 
		}
	}
}

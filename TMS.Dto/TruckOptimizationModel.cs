/*
 * Candidate truck for optimisation, combining carrier, driver, truck size and capacity, current
 * coordinates, availability flags and a distance.
 */
namespace TMS.Dto
{
	public class TruckOptimizationModel : BaseModel
	{
		public string ShippingCode { get; set; }

		public string ShippingName { get; set; }

		public string FleetType { get; set; }

		public string TruckTypeCode { get; set; }

		public string TruckTypeName { get; set; }

		public string CitizenId { get; set; }

		public string FullName { get; set; }

		public string NameTitle { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string TruckLicense { get; set; }

		public string FullLicense { get; set; }

		/// <summary>
		/// Capacity and dimensions are decimal, while the coordinates and DistanceKM are double, so
		/// arithmetic across them needs a conversion.
		/// </summary>
		public decimal CapacityTon { get; set; }

		public string JobType { get; set; }

		public string CarrierCode { get; set; }

		public string CarrierName { get; set; }

		public decimal Width { get; set; }

		public decimal Length { get; set; }

		public decimal Height { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		/// <summary>
		/// Both flags default to false on a new instance.
		/// </summary>
		public bool IsRegister { get; set; }

		public bool IsShipment { get; set; }
		public double DistanceKM { get; set; }

		/// <summary>
		/// TypeJob and JobType are separate strings; the class does not keep them equal.
		/// </summary>
		public string TypeJob { get; set; }
		public TruckOptimizationModel() 
		{ 
		}
	}
}

/*
 * Ship-to address record tied to a shipping point, with province and country names, coordinates,
 * zone and ship type.
 */
namespace TMS.Dto
{
	public class ShipToModel : BaseModel
	{
		public string ShipToCode { get; set; }

		public string ShippingCode { get; set; }

		public string ShippingName { get; set; }

		public string ShipToName { get; set; }

		public string Street { get; set; }

		public string District { get; set; }

		public string Province { get; set; }

		public string ProvinceName { get; set; }

		public string PostalCode { get; set; }

		public string CountryCode { get; set; }

		public string CountryFullName { get; set; }

		/// <summary>
		/// Coordinates are strings here, whereas TruckOptimizationModel stores them as double. They
		/// must be parsed before any distance arithmetic.
		/// </summary>
		public string Latitude { get; set; }

		public string Longitude { get; set; }

		public string ZoneCode { get; set; }

		public string ZoneGroup { get; set; }

		public string ShipType { get; set; }

		public string AltShipType { get; set; }

		public ShipToModel() 
		{ 
		}
	}
}

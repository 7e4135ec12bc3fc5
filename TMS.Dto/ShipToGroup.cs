/*
 * Links a shipping point to a ship-to, with its zone group, ship type and alternate ship type;
 * every field stays null until set.
 */
namespace TMS.Dto
{
	public class ShipToGroup : BaseModel
	{
		public string ShippingCode { get; set; }

		public string ShippingName { get; set; }

		public string ShipToCode { get; set; }

		public string ShipToName { get; set; }

		public string ZoneGroup { get; set; }

		public string ShipType { get; set; }

		public string AltShipType { get; set; }

		public ShipToGroup() 
		{ 
		}
	}
}

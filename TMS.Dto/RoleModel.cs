/*
 * Role with an id, a name and its menu items. MenuList is created empty here, so it is not null on
 * a new instance.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
	public class RoleModel : BaseModel
	{
		public RoleModel() : base()
		{
			MenuList = new List<MenuItemModel>();
		}

		public int RoleId { get; set; }

		public string RoleName { get; set; }


		public List<MenuItemModel> MenuList { get; set; }
	}
}

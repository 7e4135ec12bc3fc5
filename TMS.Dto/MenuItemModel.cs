/*
 * Describes one menu entry: group, code and name, routing targets, display text and CSS classes, a
 * MenuSeq number and access flags. AllowRead/AllowWrite/AllowPrint and HasRead/HasWrite/HasPrint
 * are separate sets of flags. This class does not combine them, so the code that builds the menu
 * decides how they relate.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class MenuItemModel : BaseModel
    {
        public string GroupCode { get; set; }
        public string MenuCode { get; set; }
        public string MenuName { get; set; }
        public string Action { get; set; }
        public string Controller { get; set; }
        public string Description { get; set; }
        public int MenuSeq { get; set; }
        public string GroupName { get; set; }
        public string UrlAction { get; set; }
        public string UrlController { get; set; }
        
        public string PageTitle { get; set; }
        public string Navigator { get; set; }
        public string IconClass { get; set; }
        public string ActiveClass { get; set; }
        public bool AllowRead { get; set; }
        public bool AllowWrite { get; set; }
        public bool AllowPrint { get; set; }

        public bool HasRead { get; set; }
        public bool HasWrite { get; set; }
        public bool HasPrint { get; set; }

        public List<string> AccessRoles { get; set; }
        /// <summary>
        /// AccessRoles starts as an empty list, so role checks work on a fresh instance without a
        /// null test.
        /// </summary>
        public MenuItemModel()
        {
            AccessRoles = new List<string>();
        }
    }
}

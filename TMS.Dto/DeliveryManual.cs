/*
 * Input form for a manual delivery: shipping-point choices, sold-to, ship-to, a due date as text,
 * and material lines, each with a description and a quantity.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TMS.Dto
{
    public class DeliveryManual
    {
        /// <summary>
        /// Both lists start empty, so a new form renders with no items and can add lines without
        /// null checks.
        /// </summary>
        public DeliveryManual()
        {
            this.DeliveryManualItem = new List<DeliveryManualItem>();
            ShippingPoint = new List<MstShippingPointModel>();
        }

        [Display(Name = "Shipping")]
        public List<MstShippingPointModel> ShippingPoint { get; set; }
        [Display(Name = "Sold To")]
        public string SoldTo { get; set; }
        [Display(Name = "Ship To")]
        public string ShipTo { get; set; }
        [Display(Name = "Due Date")]
        public string DueDate { get; set; }

        public List<DeliveryManualItem> DeliveryManualItem { get; set; }
    }

    public class DeliveryManualItem
    {
        [Display(Name = "Material")]
        public string Material { get; set; }
        [Display(Name = "Description")]
        public string Description { get; set; }
        /// <summary>
        /// Qty is a string, so the entered quantity must be parsed before any arithmetic.
        /// </summary>
        [Display(Name = "Quantity")]
        public string Qty { get; set; }
    }
}

/*
 * Flattens a shipment's delivery notes into one row per delivery item for the confirm page. Each
 * row is a new DeliveryNoteModel carrying the note's delivery, order and ship-to fields and the
 * item's material, quantities and damage. Because the rows are new objects, editing them does not
 * change shipment.DeliveryNotes.
 */
using System.Collections.Generic;
using System.Linq;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class DeliveryConfirmViewModel : BaseViewModel
    {
        List<DeliveryNoteModel> deliveryNotes;
        public ShipmentModel Shipment { get; }
        public string OrderType { get; }

        // One row per item of the drop (the item's fields on a DeliveryNoteModel, ItemNo in Seq), each with its damaged quantity.
        public List<DeliveryNoteModel> DeliveryNotes { get { return deliveryNotes; } set { SetProperty(ref deliveryNotes, value); } }

        public DeliveryConfirmViewModel(ShipmentModel shipment, string orderType)
        {
            Shipment = shipment;
            OrderType = orderType;
            // E.g. two notes with 3 and 2 items give 5 rows; a note without items adds none.
            deliveryNotes = shipment.DeliveryNotes.SelectMany(dn => dn.DeliveryItems.Select(i => new DeliveryNoteModel
            {
                DeliveryNo = dn.DeliveryNo, OrderId = dn.OrderId, ShippingCode = dn.ShippingCode, ShipToCode = dn.ShipToCode, ShipToName = dn.ShipToName,
                Seq = i.ItemNo, MaterialCode = i.MaterialCode, MaterialName = i.MaterialName, DeliveryQty = i.DeliveryQty, QtyUnit = i.QtyUnit, Damage = i.DamageQty
            })).ToList();
        }

        public void Refresh()
        {
            // ToList creates a new list, so SetProperty sees a different reference and notifies;
            // the rows inside are the same objects, so their edits show again.
            DeliveryNotes = deliveryNotes.ToList();
        }
    }
}

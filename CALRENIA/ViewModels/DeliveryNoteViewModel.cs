/*
 * Shows a shipment's delivery notes as an accordion. The constructor prefers the detailed notes
 * fetched by LoadProductDetail and falls back to the notes already on the shipment, then collapses
 * every note. ShowDelivery opens at most one note at a time and sizes it by its item count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRENIA.Services;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class DeliveryNoteViewModel : BaseViewModel
    {
        List<DeliveryNoteModel> deliveryNotes;
        public ShipmentModel Shipment { get; }
        public List<DeliveryNoteModel> DeliveryNotes { get { return deliveryNotes; } set { SetProperty(ref deliveryNotes, value); } }

        public DeliveryNoteViewModel(ShipmentModel shipment)
        {
            Shipment = shipment;
            deliveryNotes = shipment.DeliveryNotes;
            try
            {
                IShipmentService shipmentSvc = new ShipmentService();
                var detail = shipmentSvc.LoadProductDetail(shipment.ShipmentNo);
                // An empty detail keeps the shipment's own notes; an exception, including one from
                // a null detail, is logged and also keeps them.
                if (detail.DeliveryNotes.Count > 0)
                {
                    deliveryNotes = detail.DeliveryNotes;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            foreach (var note in deliveryNotes)
            {
                note.ItemHeight = 0;
                note.IsExpanded = false;
            }
        }

        public void ShowDelivery(string deliveryNo)
        {
            foreach (var note in deliveryNotes)
            {
                note.IsExpanded = note.DeliveryNo == deliveryNo && !note.IsExpanded;
                // Tapping the open note closes it, and tapping another opens that one and closes
                // the rest; an open note with 4 items gets 45 × 4 = 180 height units.
                note.ItemHeight = note.IsExpanded ? 45 * note.DeliveryItems.Count : 0;
            }
            // A new list reference is needed for SetProperty to notify, because the same list
            // would compare equal and nothing would redraw.
            DeliveryNotes = deliveryNotes.ToList();
        }
    }
}

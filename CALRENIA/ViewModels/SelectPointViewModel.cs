/*
 * Collects the delivery points of the given shipments: every delivery note of every shipment is
 * flattened into Points, except notes whose status is exactly COMPLETE or COMPLETED.
 */
using System.Collections.Generic;
using System.Linq;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class SelectPointViewModel : BaseViewModel
    {
        public List<ShipmentModel> Shipments { get; }
        public List<DeliveryNoteModel> Points { get; }

        public SelectPointViewModel(List<ShipmentModel> shipments)
        {
            Shipments = shipments;
            Points = shipments.SelectMany(s => s.DeliveryNotes).Where(dn => dn.DeliveryStatus != "COMPLETE" && dn.DeliveryStatus != "COMPLETED").ToList();
        }
    }
}

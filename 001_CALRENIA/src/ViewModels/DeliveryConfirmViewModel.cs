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
        public List<DeliveryNoteModel> DeliveryNotes { get { return deliveryNotes; } set { SetProperty(ref deliveryNotes, value); } }

        public DeliveryConfirmViewModel(ShipmentModel shipment, string orderType)
        {
            Shipment = shipment;
            OrderType = orderType;
            deliveryNotes = shipment.DeliveryNotes;
        }

        public void Refresh()
        {
            DeliveryNotes = Shipment.DeliveryNotes.ToList();
        }
    }
}

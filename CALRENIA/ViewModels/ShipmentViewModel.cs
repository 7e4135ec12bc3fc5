/*
 * Lists the driver's shipments. OnHandShipments is copied with ToList once at construction, so
 * later changes to the source sequence are not seen. Both commands take a shipment number as their
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CALRENIA.Services;
using CALRENIA.Views;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CALRENIA.ViewModels
{
    public class ShipmentViewModel : BaseViewModel
    {
        ShipmentModel activeShipment;
        IEnumerable<ShipmentModel> queueShipments;
        public IEnumerable<ShipmentModel> OnHandShipments { get; }
        public ShipmentModel ActiveShipment { get { return activeShipment; } set { SetProperty(ref activeShipment, value); } }
        public IEnumerable<ShipmentModel> QueueShipments { get { return queueShipments; } set { SetProperty(ref queueShipments, value); } }
        public ICommand ViewEShipmentCommand { get; }
        public ICommand MoreDetailCommand { get; }

        public ShipmentViewModel(IEnumerable<ShipmentModel> shipments)
        {
            OnHandShipments = shipments.ToList();
            // Opens the e-shipment web page in the system browser: BaseWebEPOD +
            // "EShipment/Index?id=" + the encoded shipment number. The parameter must be a string.
            ViewEShipmentCommand = new Command(async no => await Browser.OpenAsync(Settings.BaseWebEPOD + "EShipment/Index?id=" + BaseService.encodeUri((string)no), BrowserLaunchMode.SystemPreferred));
            // Pushes the delivery note page for the first on-hand shipment with that number. First
            // throws InvalidOperationException when no shipment matches.
            MoreDetailCommand = new Command(async no => await Application.Current.MainPage.Navigation.PushAsync(new DeliveryNote(OnHandShipments.First(s => s.ShipmentNo == (string)no))));
        }
    }
}

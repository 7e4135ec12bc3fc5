/*
 * Splits a driver's on-hand shipments into one active shipment and a queue, binds them to the page
 * and sizes the active panel from the page height. The constructor builds the view model from the
 * given shipments and subscribes to a refresh message that reloads on-hand shipments by the stored
 * driver license and rebinds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Shipment : ContentPage
    {
        public string eShipmentLink;
        private string mode;

        ShipmentViewModel shipmentVM;

        public Shipment(IEnumerable<ShipmentModel> MShipments, string Mode)
        {
            InitializeComponent();
            mode = Mode;
            
            shipmentVM = new ShipmentViewModel(MShipments);

            // Removing the earlier subscription on the same subscriber first leaves only one
            // refresh handler.
            MessagingCenter.Unsubscribe<App>(Application.Current, "OnRefreshShipment");
            MessagingCenter.Subscribe<App>(Application.Current, "OnRefreshShipment", (sender) =>
            {
                GetOnHand();
            });
        }
        
        protected override void OnAppearing()
        {
            // The active shipment is the earliest accepted one whose status is not in
            // App.EXCEPT_STATUS, or null if none qualifies.
            shipmentVM.ActiveShipment = shipmentVM.OnHandShipments.Where(s => !App.EXCEPT_STATUS.Contains(s.ShipmentStatus)).OrderBy(o => o.AcceptedDate).FirstOrDefault();
            // With no active shipment, the null-conditional lets every non-COMPLETE shipment join
            // the queue.
            shipmentVM.QueueShipments = shipmentVM.OnHandShipments.Where(s => s.ShipmentStatus != "COMPLETE" && s.ShipmentNo != shipmentVM.ActiveShipment?.ShipmentNo)?.ToList();
            
            if (shipmentVM.ActiveShipment == null)
                stkActive.IsVisible = false;
            
            if (shipmentVM.QueueShipments.Count() <= 0)
                stkQueue.IsVisible = false;

            BindingContext = shipmentVM;

            // In ACCEPT mode the queue holds only ASSIGN shipments and the active panel stays
            // hidden.
            if (mode == "ACCEPT")
            {
                stkActive.IsVisible = false;
                shipmentVM.QueueShipments = shipmentVM.OnHandShipments.Where(s => s.ShipmentStatus == "ASSIGN")?.ToList();
            }
        }

        private void GetOnHand()
        {
            try
            {
                IShipmentService context = new ShipmentService();
                var shipments = context.GetOnHand(Settings.DriverLicense);
                shipmentVM = new ShipmentViewModel(shipments);
                BindingContext = shipmentVM;
            }
            catch (Exception)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            this.Navigation.PopAsync(true);
            // Returning true marks the back press as handled after the page is popped.
            return true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // For example, a height of 550 gives the active panel 200.
            stkActive.HeightRequest =(height ) / 2.75;
        }
    }
}

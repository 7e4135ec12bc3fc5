/*
 * Lets the user pick a delivery point from one or more shipments, listed through a
 * SelectPointViewModel built from them. The single-shipment constructor also keeps a location
 * type; a tap then reports the choice through MessagingCenter and leaves the popup open. With the
 * list constructor, a tap closes the popup and opens delivery navigation to that point as a "DES"
 * location. Cancel drops the "SelectedPoint" subscription and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRENIA.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Forms;

namespace CALRENIA.Views.Popups
{
    public partial class SelectPointPopup : PopupPage
    {
        SelectPointViewModel selectPointVM;
        string locationType;

        public SelectPointPopup(ShipmentModel shipment, string LocationType) : this(new List<ShipmentModel> { shipment })
        {
            locationType = LocationType;
        }

        public SelectPointPopup(List<ShipmentModel> shipments)
        {
            InitializeComponent();
            selectPointVM = new SelectPointViewModel(shipments);
            BindingContext = selectPointVM;
        }

        async void Point_Tapped(object sender, ItemTappedEventArgs e)
        {
            var point = (DeliveryNoteModel)e.Item;
            var shipment = selectPointVM.Shipments.First(s => s.DeliveryNotes.Contains(point));
            // locationType is null only after the list constructor, or when a null LocationType
            // was passed; then the tap navigates instead of reporting.
            if (locationType != null)
            {
                // The shipment sent carries only the tapped note, so the receiver gets exactly one
                // point; this replaces the shipment's list of notes.
                shipment.DeliveryNotes = new List<DeliveryNoteModel> { point };
                MessagingCenter.Send(this, "SelectedPoint", shipment);
                return;
            }
            await PopupNavigation.Instance.PopAsync();
            await Application.Current.MainPage.Navigation.PushAsync(new DeliveryNavigation(new CheckedPointModel
            {
                ShipmentNo = shipment.ShipmentNo,
                LocationType = "DES",
                LocationCode = point.ShipToCode,
                LocationName = point.ShipToName,
                LocationAddr = point.ShipToAddress,
                CheckinLatitude = point.ShipToLatitude,
                CheckinLongitude = point.ShipToLongitude
            }));
        }

        void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Nothing picked: the ship-to tile no longer waits for a point (it subscribes again on its next tap).
            MessagingCenter.Unsubscribe<SelectPointPopup, ShipmentModel>(Application.Current, "SelectedPoint");
            PopupNavigation.Instance.PopAsync();
        }
    }
}

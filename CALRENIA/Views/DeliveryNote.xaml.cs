/*
 * Code-behind for a page listing one shipment's delivery notes: the constructor wraps the passed
 * shipment in a view model and binds it. The accept panel shows only for shipment status "ASSIGN".
 * Tapping a row passes its delivery number to the view model, and accepting opens the truck
 * checklist page for the view model's shipment.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryNote : ContentPage
    {
        private CALRENIA.ViewModels.DeliveryNoteViewModel deliveryNoteVM;
        private CALRENIA.Services.IShipmentService shipmentSvc;

        public DeliveryNote(TMS.Dto.ShipmentModel MShipment)
        {
            InitializeComponent();
            shipmentSvc = new Services.ShipmentService();

            // This is an exact, case-sensitive string match, so "assign" keeps the panel hidden.
            if (MShipment.ShipmentStatus == "ASSIGN")
            {
                stkAcceptShipment.IsVisible = true;
            }
            if (!Settings.IsDriverReject) { btnAccept.HorizontalOptions = LayoutOptions.FillAndExpand; }

            deliveryNoteVM = new CALRENIA.ViewModels.DeliveryNoteViewModel(MShipment);
            BindingContext = deliveryNoteVM;
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView listView = sender as ListView;
            string DeliveryDoc = (listView.SelectedItem as TMS.Dto.DeliveryNoteModel).DeliveryNo;

            // The view model works from the delivery number alone, not the tapped row object.
            deliveryNoteVM.ShowDelivery(DeliveryDoc);

            BindingContext = deliveryNoteVM;
            listView.SelectedItem = null; //de-selects the row;
        }

        private void btnAccept_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TruckCheckList(deliveryNoteVM.Shipment));
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            // Returning true marks the hardware back press as handled, so only the animated pop
            // above runs and not the default back navigation.
            return true;
        }

        private void btnBack_Clicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}

/*
 * Shows one shipment: the constructor stores the shipment and its delivery notes, then binds the
 * page to a new view model. The back button pops the page off the navigation stack with animation.
 */
using System;
using System.Collections.Generic;
using CALRENIA.ViewModels;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ShipTo : ContentPage
    {
        private ShipToViewModel shiptoVM;
        ShipmentModel ShipmentsMD = new ShipmentModel();
        List<DeliveryNoteModel> DeliveryNotes = new List<DeliveryNoteModel>();
        public ShipTo(ShipmentModel MShipments)
        {
            InitializeComponent();
            this.shiptoVM = new ShipToViewModel();
            ShipmentsMD = MShipments;
            // This keeps a reference to the shipment's own list, so changes made through either
            // field show in both.
            DeliveryNotes = MShipments.DeliveryNotes;
            this.BindingContext = this.shiptoVM;
        }
        private void TakePhoto_Tapped(object sender, EventArgs e)
        {
        }
        private void SendProduct_Tapped(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Returning true marks the back press as handled. PopAsync is not awaited, so the method
        /// returns before the pop finishes.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }
        
    }
}

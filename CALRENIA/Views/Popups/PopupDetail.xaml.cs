/*
 * Shows a shipment's details and asks the driver to confirm loading. Yes publishes true on
 * "IsConfirm", passes the shipment to UpdateLoadingShipment, then puts a fresh DriverHome in a
 * NavigationPage as the main page. No makes the same page switch with no message and no update.
 * Both close the popup afterwards.
 */
namespace CALRENIA.Views.Popups
{
    using CALRENIA.Services;
    using CALRENIA.ViewModels;
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;
    using System;
    using TMS.Dto;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupDetail : PopupPage
    {
        PopupDetailViewModel PopupDetailVM;
        ShipmentModel Shipment;
        IShipmentService shipmentSvc = new ShipmentService();
        public PopupDetail(ShipmentModel shipment)
        {
            InitializeComponent();

            this.Shipment = shipment;
            PopupDetailVM = new PopupDetailViewModel(shipment);
         

            BindingContext = PopupDetailVM;
        }

        void btnConfirmYes_Clicked(object sender, EventArgs e)
        {
            btnConfirmYes.IsEnabled = false;
            MessagingCenter.Send(this, "IsConfirm", true);
            shipmentSvc.UpdateLoadingShipment(this.Shipment);
            // Replacing MainPage discards the previous navigation stack, so the driver lands on
            // DriverHome rather than on the page that opened this popup.
            Application.Current.MainPage = new NavigationPage(new DriverHome());
            PopupNavigation.Instance.PopAsync();
            btnConfirmYes.IsEnabled = true; 
        }

        void btnConfirmNo_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new DriverHome());
            PopupNavigation.Instance.PopAsync();
        }
    }
}

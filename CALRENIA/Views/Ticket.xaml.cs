/*
 * Shows a driver's queue ticket for one truck. The constructor looks up the queue record by truck
 * license and shipping code, copies it into a TicketModel wrapped by the view model, and sets that
 * view model as the binding context. It also folds several delivery statuses into a smaller set.
 * OnAppearing uses the folded status to choose the page title and hide irrelevant labels.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CALRENIA.ViewModels;
using TMS.Dto;
using CALRENIA.Services;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Ticket : ContentPage
    {
        public TicketViewModel TicketVM;
        /// <summary>
        /// Holds the status after the constructor's mapping; OnAppearing reads it, so it must be
        /// set before the page appears.
        /// </summary>
        string deliveryStatus;

        public Ticket(string DeliveryStatus,string TruckLicense ,string ShippingCode)
        {
            InitializeComponent();

            ICheckInService checkInService = new CheckInService();
            TicketModel ticket = new TicketModel();
            
                RegisterModel register = new RegisterModel();
                register = checkInService.GetQueuebyTruckLicense(TruckLicense,ShippingCode);
                ticket.TruckLicense = register.TruckLicense;
                ticket.DateTime = register.InQueueDate.ToString();
                ticket.DockingNo = register.Location;
            if (ticket.DockingNo=="")
            {
                ticket.DockingNo = "";
            }
                ticket.SeqNo = register.QueueSeqNo;
                ticket.Minutes = register.QueueWait;
                ticket.TicketNo = register.QueueCode;
            // Maps detailed statuses onto those the page handles: WEIGHTIN and LOADING become
            // ASSIGNED, UNLOADINGPALLET becomes PALLET, UNLOADINGRETURN becomes RETURN; any other
            // value passes through unchanged.
            if (DeliveryStatus == "WEIGHTIN" || DeliveryStatus == "LOADING")
            {
                DeliveryStatus = "ASSIGNED";
            }
            if (DeliveryStatus == "UNLOADINGPALLET")
            {
                DeliveryStatus = "PALLET";
            }
            if (DeliveryStatus == "UNLOADINGRETURN")
            {
                DeliveryStatus = "RETURN";
            }

            TicketVM = new TicketViewModel(ticket);

            deliveryStatus = DeliveryStatus;
          
            BindingContext = TicketVM;
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return base.OnBackButtonPressed();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any status other than REGISTERED, PALLET, RETURN or ASSIGNED falls through to the
            // AVAILABLE title.
            lblTitlePage.Text = deliveryStatus == "REGISTERED" ? TicketVM.Resources["REGISTER"] : deliveryStatus == "PALLET" ? TicketVM.Resources["PALLET"] : deliveryStatus == "RETURN" ? TicketVM.Resources["RETURN"] : deliveryStatus == "ASSIGNED" ? TicketVM.Resources["ASSIGNED"] : TicketVM.Resources["AVAILABLE"];
            // Each case hides the labels for other phases; for example, PALLET hides the
            // return-product and loading labels. The default case hides nothing.
            switch (deliveryStatus)
            {
                case "REGISTERED":
                    lblLoading.IsVisible = false;
                    lblReturnProduct.IsVisible = false;
                    lblReturnPallet.IsVisible = false;
                    lblDockingNo.IsVisible = false;
                    break;
                case "PALLET":
                    lblReturnProduct.IsVisible = false;
                    lblLoading.IsVisible =false;
                    break;
                case "RETURN":
                    lblReturnPallet.IsVisible = false;
                    lblLoading.IsVisible = false;
                    break;

                case "ASSIGNED":
                    lblReturnPallet.IsVisible = false;
                    lblReturnProduct.IsVisible = false;
                    break;
                default:
                    
                    break;
            }
         }
       
        void ImgHome_Tapped(object sender, EventArgs e)
        {
            // Replaces the main page with a new NavigationPage rooted at DriverHome, discarding
            // the current navigation stack instead of popping back.
            Application.Current.MainPage = new NavigationPage(new DriverHome());

        }
    }
}

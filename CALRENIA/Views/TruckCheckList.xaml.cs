/*
 * Shows a shipment's truck checklist and, once every item in both the default and special lists is
 * ticked, asks for confirmation before the shipment is marked accepted. The view model built from
 * the shipment supplies the two lists, the localized texts and the shipment number. The
 * confirmation result comes back through MessagingCenter as an "IsConfirm" message from the
 * ConfirmPallet popup. On true, the handler updates the status, pops two pages and replaces the
 * main page with the driver home. Leaving the page any way other than the back button sends
 * "OnRefreshShipment" to the app.
 */
using CALRENIA.Models;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using System;
using TMS.Dto;
using Rg.Plugins.Popup.Services;
using XLabs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using ZXing;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckCheckList : ContentPage
    {
        TruckCheckListViewModel truckCheckVM;
        /// <summary>
        /// Set only by the back button, so OnDisappearing can skip the refresh message when the
        /// user just backs out.
        /// </summary>
        bool isBackButton = false;
        public TruckCheckList( ShipmentModel MShipment)
        {
            InitializeComponent();

            truckCheckVM = new TruckCheckListViewModel(MShipment);
            BindingContext = truckCheckVM;
        }

        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            // The scan stops at the first unticked item, and the special list is checked only if
            // every default item is ticked; IsActive is nullable and read through .Value.
            var isAllActive = true;

            for (int i = 0; i < truckCheckVM.DefaultList.Count; i++)
            {
                if (!truckCheckVM.DefaultList[i].IsActive.Value)
                {
                    isAllActive = false;
                    break;
                }

            }

            if (isAllActive)
            {
                for (int i= 0; i < truckCheckVM.SpecialList.Count; i++)
                {
                    if (!truckCheckVM.SpecialList[i].IsActive.Value)
                    {
                        isAllActive = false;
                        break;
                    }
                }
            }

            // Empty lists leave isAllActive true. For example, with zero items in both lists the
            // confirm popup still appears.
            if (isAllActive)
            {

                await PopupNavigation.Instance.PushAsync(new ConfirmPallet(truckCheckVM.Resources["Confirm"]
                    , truckCheckVM.Resources["ConfirmAcceptShipment"], "CONFIRM"));

            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(truckCheckVM.Resources["Worning"], truckCheckVM.Resources["PleaseSelectAll"], "ALERT"));

            }


            // The handler fires when a ConfirmPallet sends "IsConfirm" targeted at the app, and it
            // unsubscribes itself after the first message whatever its value, so each click
            // registers a single-use listener.
            MessagingCenter.Subscribe<ConfirmPallet, bool>((App)Xamarin.Forms.Application.Current, "IsConfirm", (senderX, arg) =>
            {
                if (arg)
                {
                    IShipmentService shipmentSVC = new ShipmentService();
                    shipmentSVC.UpdateStatus(truckCheckVM.Shipment.ShipmentNo, "ACCEPT", "");
                    // The two pops leave this page and the one beneath it, and then MainPage is
                    // replaced with a fresh navigation stack rooted at DriverHome.
                    Navigation.PopAsync(); // close truck check list 
                    Navigation.PopAsync();

                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new DriverHome());

                }
                MessagingCenter.Unsubscribe<ConfirmPallet, bool>((App)Xamarin.Forms.Application.Current, "IsConfirm");

            });


        }

        private async void btnBack_Clicked(object sender, EventArgs e)
        {
            isBackButton = true;
            await Navigation.PopAsync(true);
        }

        private void checkAllDefaultList_CheckedChanged(object sender, EventArgs<bool> e)
        {

        }

        private void checkAllSpecialList_CheckedChanged(object sender, EventArgs<bool> e)
        {

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!isBackButton)
            {
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "OnRefreshShipment");
            }

        }
        /// <summary>
        /// Returning true cancels the default back handling, and an animated pop is used instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }
    }
}

/*
 * Shows a map of a checkpoint's check-in location. The constructor creates the view model from the
 * checkpoint. Each time the page appears it binds that view model, centres the map on the check-in
 * latitude and longitude, and puts a single pin there labelled with the location name.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using CALRENIA.ViewModels;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;

namespace CALRENIA.Views
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DeliveryNavigation : global::Xamarin.Forms.ContentPage
    {

        DeliveryNavigationViewModel deliveryNavigationVM;
        public DeliveryNavigation(CheckedPointModel checkedPoint)
        {
            InitializeComponent();

            deliveryNavigationVM = new DeliveryNavigationViewModel(checkedPoint);
        }

        /// <summary>
        /// Pops the page and returns true so default back handling is skipped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync(true);
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.BindingContext = deliveryNavigationVM;

            // The visible region is a 5 km radius around the check-in point.
            MainMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(deliveryNavigationVM.CheckPoint.CheckinLatitude, deliveryNavigationVM.CheckPoint.CheckinLongitude), Distance.FromKilometers(5)));


            var pin = new Pin
            {
                Position = new Xamarin.Forms.Maps.Position(deliveryNavigationVM.CheckPoint.CheckinLatitude, deliveryNavigationVM.CheckPoint.CheckinLongitude),
                Label = deliveryNavigationVM.CheckPoint.LocationName,
            };
            pin.Clicked += Pin_Clicked;
            // Clearing first means repeated appearances leave exactly one pin instead of stacking
            // duplicates.
            MainMap.Pins.Clear();
            MainMap.Pins.Add(pin);

        }

        void Pin_Clicked(object sender, EventArgs e)
        {
        }

    }
}

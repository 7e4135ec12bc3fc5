/*
 * Lets the driver save and delete days off through DriverDayOffViewModel. Saving checks the chosen
 * reason and date range first; tapping a listed day asks whether to delete it. Each result shows
 * as a popup for two seconds.
 */
using System;
using System.Threading.Tasks;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Services;
using TMS.Dto;
using Xamarin.Forms;

namespace CALRENIA.Views
{
    public partial class DriverDayOff : ContentPage
    {
        DriverDayOffViewModel driverDayOffVM;

        public DriverDayOff(string CitizenId)
        {
            InitializeComponent();
            driverDayOffVM = new DriverDayOffViewModel(CitizenId);
            BindingContext = driverDayOffVM;
        }

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            // The button is disabled during the checks and the save, so a second tap cannot start
            // another save. It is re-enabled whatever the result.
            btnSave.IsEnabled = false;
            // A reason must be chosen and the end date must not be before the start date; equal
            // start and end dates pass.
            if (driverDayOffVM.SelectedReason == null || driverDayOffVM.EndDate < driverDayOffVM.StartDate)
            {
                await Alert("Warning", "PleaseSelectAll");
            }
            else if (driverDayOffVM.Save())
            {
                await Alert("Complete", "SaveSuccessfully");
            }
            else
            {
                await Alert("Warning", "SaveNotSuccess");
            }
            btnSave.IsEnabled = true;
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The dialog shows the day's DateString, and only the Delete answer removes it.
            if (await DisplayAlert(driverDayOffVM.Resources["DeleteDayOff"], ((DriverDayOffModel)e.Item).DateString, driverDayOffVM.Resources["Delete"], driverDayOffVM.Resources["Cancel"]))
            {
                driverDayOffVM.Delete((DriverDayOffModel)e.Item);
            }
        }

        /// <summary>
        /// Both arguments are resource keys, looked up in the view model's Resources before
        /// display.
        /// </summary>
        async Task Alert(string title, string message)
        {
            await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverDayOffVM.Resources[title], driverDayOffVM.Resources[message], "ALERT"));
            await Task.Delay(2000);
            await PopupNavigation.Instance.PopAsync();
        }
    }
}

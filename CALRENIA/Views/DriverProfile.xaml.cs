/*
 * A driver's profile page whose bindings all go to a DriverProfileViewModel created with it.
 * Saving awaits the view model's Save and shows either a completion or a warning popup, with texts
 * taken from its Resources. That popup is closed after two seconds. The save button stays disabled
 * from the tap until then, so no second save can be started meanwhile.
 */
using System;
using System.Threading.Tasks;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CALRENIA.Views
{
    public partial class DriverProfile : ContentPage
    {
        DriverProfileViewModel driverProfileVM;

        public DriverProfile()
        {
            InitializeComponent();
            driverProfileVM = new DriverProfileViewModel();
            BindingContext = driverProfileVM;
        }

        async void btnSave_Clicked(object sender, EventArgs e)
        {
            btnSave.IsEnabled = false;
            if (await driverProfileVM.Save())
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverProfileVM.Resources["Complete"], driverProfileVM.Resources["SaveSuccessfully"], "ALERT"));
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(driverProfileVM.Resources["Warning"], driverProfileVM.Resources["SaveNotSuccess"], "ALERT"));
            }
            await Task.Delay(2000);
            await PopupNavigation.Instance.PopAsync();
            btnSave.IsEnabled = true;
        }
    }
}

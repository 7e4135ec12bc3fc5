/*
 * A Xamarin.Forms page walks a truck through the shipping-point steps of weigh in, docking,
 * loading and weigh out. The constructor stores the shipment identifiers it is given and binds to
 * a new view model. That view model's Resources supply the localized popup text, and its
 * UserInfo.ShipmentData supplies the shipment used for docking and loading. OnAppearing uses the
 * delivery status to choose which step is highlighted and which tap target is enabled. Each tap
 * handler disables its own target and calls a ShipmentService, then shows a two-second warning
 * popup or moves on to a page or popup, and finally re-enables the target.
 */
using CALRENIA.Helpers;
using CALRENIA.Services;
using CALRENIA.ViewModels;
using CALRENIA.Views.Popups;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMS.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShippingPoint : ContentPage
    {
        /// <summary>
        /// Supplies the binding context, the localized resource strings for every popup, and the
        /// current shipment used by docking and loading.
        /// </summary>
        ShippingPointViewModel ShippingPointVM;
        /// <summary>
        /// These are set only by the constructor and never reassigned, so every handler works with
        /// the values the page was opened with.
        /// </summary>
        string ShipmentNo, ScaleNo, ShippingCode, DriverName, Deliverstatus, TruckLicenses,Dockings;
        /// <summary>
        /// The constructor replaces this empty list with the caller's list, which is passed on
        /// unchanged to the Weighting page.
        /// </summary>
        List<DeliveryNoteModel> DeliveryNotes = new List<DeliveryNoteModel>();

        public ShippingPoint(string shipmentNo,string sclaleNo, string shippingCode, List<DeliveryNoteModel> deliveryNotes,string driverName, string deliveryStatus, string TruckLicense,string docking)
        {
            InitializeComponent();
            ShippingPointVM = new ShippingPointViewModel();
            DeliveryNotes = deliveryNotes;
            ShipmentNo = shipmentNo;
            ShippingCode = shippingCode;
            ScaleNo = sclaleNo;
            DriverName = driverName;
            Deliverstatus = deliveryStatus;
            TruckLicenses = TruckLicense;
            Dockings = docking;
            BindingContext = ShippingPointVM;
        }
        private async void WeighIn_Tapped(object sender, EventArgs e)
        {
            // Disabling the target while the lookup and navigation are awaited keeps a second tap
            // from starting a second run.
            this.OncilckWeightIn.IsEnabled = false;
            IShipmentService Service = new ShipmentService();
            // A null result or an inbound weight of zero means no weigh-in has been recorded for
            // this shipment, shipping code and truck yet.
            WeightingModel model = Service.GetWeightingNo(ShipmentNo,ShippingCode, TruckLicenses);
            if(model == null || model.IN_Weight == 0)
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["NotWeighedIn"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                model.ShipmentNo = ShipmentNo;
                // Only the weigh-in path sets the status before opening Weighting; the weigh-out
                // path keeps whatever status the service returned.
                model.ShipmentStatus = "WEIGHTIN";
                model.Driver_Name = DriverName;
                model.ShippingCode = ShippingCode;
                model.TruckID = TruckLicenses;
                await this.Navigation.PushAsync(new Weighting(model, ShipmentNo, DeliveryNotes));
            }
            this.OncilckWeightIn.IsEnabled = true;
        }
        private async void LoadPallet_Tapped(object sender, EventArgs e)
        {
            this.OncilckLoading.IsEnabled = false;
            IShipmentService Service = new ShipmentService();
            // The shipment comes from the view model's user info rather than from the constructor,
            // and its truck license is overwritten with this page's value before saving.
            ShipmentModel model = ShippingPointVM.UserInfo.ShipmentData;
            model.TruckLicense = TruckLicenses;
            if (await Service.UpdateLoadShipment(model))
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Complete"], ShippingPointVM.Resources["SaveSuccessfully"], "ALERT"));
                await Task.Delay(2000);
                // The main page is replaced by a new navigation stack rooted at DriverHome. The
                // popup stack is separate from page navigation, so the following pop still removes
                // the success popup.
                Application.Current.MainPage = new NavigationPage(new DriverHome());
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["SaveNotSuccess"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            this.OncilckLoading.IsEnabled = true;
        }

        private async void WeighOut_Tapped(object sender, EventArgs e)
        {
            this.OncilckWeightOut.IsEnabled = false;
            IShipmentService Service = new ShipmentService();
            // Weigh-out is looked up by shipping code and scale number. An outbound weight of zero
            // counts the same as no record.
            WeightingModel model = Service.GetWeightingNoOut(ShippingCode, ScaleNo);
            if (model == null || model.OUT_Weight == 0)
            {
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["NotWeighedOut"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                model.ShipmentNo = ShipmentNo;
                model.Driver_Name = DriverName;
                model.ShippingCode = ShippingCode;
                model.TruckID = TruckLicenses;
                await this.Navigation.PushAsync(new Weighting(model, ShipmentNo, DeliveryNotes));
            }
            this.OncilckWeightOut.IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each known status shows the highlighted element for the current step and the plain
            // element for the others, and enables only the current step's target. For example,
            // "LOADED" shows WeighOutColor and enables only weigh out. Any other status leaves the
            // layout as the XAML defines it.
            switch (Deliverstatus)
            {
                case "ASSIGNED":
                    this.Docking.IsVisible = true;
                    this.OncilckDocking.IsEnabled = false;
                    this.WeighInColor.IsVisible = true;
                    this.OncilckWeightIn.IsEnabled = true;
                    this.WeighOut.IsVisible = true;
                    this.OncilckWeightOut.IsEnabled = false;
                    this.Loading.IsVisible = true;
                    this.OncilckLoading.IsEnabled = false;
                    break;
                case "WEIGHTIN":
                    this.DockingColor.IsVisible = true;
                    this.OncilckDocking.IsEnabled = true;
                    this.Loading.IsVisible = true;
                    this.OncilckLoading.IsEnabled = false;
                    this.WeighIn.IsVisible = true;
                    this.OncilckWeightIn.IsEnabled = false;
                    this.WeighOut.IsVisible = true;
                    this.OncilckWeightOut.IsEnabled = false;
                    break;
                case "LOADING":
                    this.Docking.IsVisible = true;
                    this.OncilckDocking.IsEnabled = false;
                    this.LoadingColor.IsVisible = true;
                    this.OncilckLoading.IsEnabled = true;
                    this.WeighIn.IsVisible = true;
                    this.OncilckWeightIn.IsEnabled = false;
                    this.WeighOut.IsVisible = true;
                    this.OncilckWeightOut.IsEnabled = false;
                    break;
                case "LOADED":
                    this.Docking.IsVisible = true;
                    this.OncilckDocking.IsEnabled = false;
                    this.WeighOutColor.IsVisible = true;
                    this.OncilckWeightOut.IsEnabled = true;
                    this.WeighIn.IsVisible = true;
                    this.OncilckWeightIn.IsEnabled = false;
                    this.Loading.IsVisible = true;
                    this.OncilckLoading.IsEnabled = false;
                    break;
                default:
                    break;
            }

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so this pop is the only
            // navigation it causes.
            Navigation.PopAsync();
            return true;
        }
        private async void Docking_Tapped(object sender, EventArgs e)
        {
            this.OncilckDocking.IsEnabled = false;
            ShipmentModel model = ShippingPointVM.UserInfo.ShipmentData;
            // The queue search runs outside the try, so an exception it throws is not turned into
            // the NotYetQueue popup.
            var QueueDetail = new ShipmentService().SearchManageQueue(ShippingCode);
            try
            {
                // This takes the first queue group whose DockingNo equals this page's docking
                // value and sorts its items by QueueSeq. If no group matches, indexing with [0]
                // throws and the catch below reports NotYetQueue.
                var Queue = QueueDetail.Where(ls => ls.DockingNo == Dockings).ToList()[0].QueueItemList.OrderBy(s => s.QueueSeq).ToList();
                // Docking is refused while any truck in this dock's queue has the status LOADING.
                if(Queue.Where(ls => ls.ShipmentStatus == "LOADING").Count() == 0)
                {
                    // Only the truck at the head of the sorted queue may dock. With sequences 2
                    // and 5, only the truck at 2 passes. An empty item list makes Queue[0] throw,
                    // which lands in the catch.
                    if (Queue[0].TruckLicense == TruckLicenses)
                    {
                        // Unlike the warning popups, the detail popup is left open here, so
                        // closing it is up to PopupDetail.
                        await PopupNavigation.Instance.PushAsync(new PopupDetail(model));
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["NotYetQueue"], "ALERT"));
                        await Task.Delay(2000);
                        await PopupNavigation.Instance.PopAsync();
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["HaveTruckInDock"], "ALERT"));
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync();
                }
            }
            catch
            {
                // Every exception from the lookup and ordering above, such as a missing dock group
                // or an empty queue, is shown to the driver as not yet queued.
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(ShippingPointVM.Resources["Warning"], ShippingPointVM.Resources["NotYetQueue"], "ALERT"));
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync();
            }
            this.OncilckDocking.IsEnabled = true;
        }
    }
}

/*
 * Shows a summary of the pallets loaded for a shipment, lets the driver capture a signature, and
 * submits the pallets, the signature and the delivery notes together. The constructor builds the
 * view model from the pallet list, computes quantity and pallet totals, and binds it to the page;
 * list rows are built in code by LoadSummaryItemTemplate and its label helpers. Tapping the
 * signature frame opens a signature popup whose result arrives through MessagingCenter and
 * replaces sigStore. Confirming packs pallets, sigStore and deliveryNotes into one PalletViewModel
 * for palletSvc, and on success resets the app to DriverHome; a save with no signature image is
 * refused.
 */
namespace CALRENIA.Views {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System.Threading.Tasks;
    using ZXing;
    using ZXing.Net.Mobile.Forms;
    using System.IO;
    using CALRENIA.ViewModels;
    using CALRENIA.Models;
    using CALRENIA.Services;
    using CALRENIA.CommonService;
    using System.Net.Http;
    using Newtonsoft.Json;
    using Plugin.Media;
    using Rg.Plugins.Popup.Extensions;
    using CALRENIA.Resources.Fonts;
    using Plugin.Settings;
    using Rg.Plugins.Popup.Services;
    using CALRENIA.Util;
    using TMS.Dto;
    using CALRENIA.Views.Popups;
    using CALRENIA.CommonUtil;
    
    
    [XamlFilePathAttribute("Views\\SummaryOrder.xaml")]
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class SummaryOrder : global::Xamarin.Forms.ContentPage {
        
        private CALRENIA.ViewModels.SummaryOrderViewModel SummaryOrderVM;
        
        private CALRENIA.Services.IImageStoreService imgStoreSvc;
        
        private CALRENIA.Services.IShipmentService shipmentSvc;
        
        private CALRENIA.Services.IPalletService palletSvc;
        
        /// <summary>
        /// Signature to send with the pallets. Each confirmed signature replaces the whole object,
        /// so it carries only the latest image; ShipmentNo and LocationCode are stamped on it only
        /// at confirm time.
        /// </summary>
        private TMS.Dto.ImageStoreModel sigStore;
        
        /// <summary>
        /// Passed unchanged into the save request; the constructor replaces this initial empty list
        /// with the caller's list.
        /// </summary>
        public List<TMS.Dto.DeliveryNoteModel> deliveryNotes = new List<TMS.Dto.DeliveryNoteModel>();
        
        /// <summary>
        /// Copied into sigStore.LocationCode when saving.
        /// </summary>
        public string shippingCode;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ContentPage RootContent;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label lblmore;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label lblLess;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout stackPallets;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.ListView stackSumOrder;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout stackSign;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Frame frameSig;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout stackSig;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Image imageSig;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout stackBtnSign;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Button btnSave;
        
        public SummaryOrder(List<PalletModel> loadPallet, String shippingCODE, List<TMS.Dto.DeliveryNoteModel> deliveryNote) {
            // Must run first: it resolves the named XAML elements, and stackSumOrder on the next
            // line would still be null without it.
            this.__InitComponentRuntime();
            stackSumOrder.ItemTemplate = new DataTemplate(LoadSummaryItemTemplate);
            shippingCode = shippingCODE;
            palletSvc = new PalletService();
            imgStoreSvc = new ImageStoreService();
            shipmentSvc = new ShipmentService();
            SummaryOrderVM = new SummaryOrderViewModel(loadPallet);
            sigStore = new TMS.Dto.ImageStoreModel();
            deliveryNotes = deliveryNote;
            // Totals are computed once here; e.g. three pallets with LoadQty 10, 5 and 0 give
            // LoadTotal 15 and LoadPalletTotal 3. Later changes to Pallet do not recompute them.
            SummaryOrderVM.LoadTotal = SummaryOrderVM.Pallet.Sum(s => s.LoadQty);
            SummaryOrderVM.LoadPalletTotal = SummaryOrderVM.Pallet.Count();
            this.BindingContext = SummaryOrderVM;
        }
        
        private void BtnBackToLoadCheck_Clicked(object sender, System.EventArgs e) {
            // The pop is not awaited; the handler returns at once.
            this.Navigation.PopAsync();
        }
        
        private async void btnConfirm_Clicked(object sender, System.EventArgs e) {
            // Disabled for the whole save so repeated taps can't start a second save; each of the
            // three branches below re-enables it after its result popup closes.
            btnSave.IsEnabled = false;
            sigStore.ShipmentNo = SummaryOrderVM.ShipmentNo;
            sigStore.LocationCode = shippingCode;
            PalletViewModel InsertPallet = new PalletViewModel();
            InsertPallet.Pallets = SummaryOrderVM.Pallet;
            InsertPallet.ImageStores =  sigStore;
            InsertPallet.DeliveryNotes = deliveryNotes;
            // Without a signature image the service is never called and the driver gets the
            // failure popup directly.
            if (InsertPallet.ImageStores.ImageList.Count() > 0)
            {
                // The indicator covers the service call; both branches pop it before pushing their
                // result popup, so only one popup is open at a time.
                await PopupNavigation.Instance.PushAsync(new WaitingIndicator(), true);
                if (await palletSvc.PalletItem(InsertPallet))
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(SummaryOrderVM.Resources["Complete"], SummaryOrderVM.Resources["SaveSuccessfully"], "ALERT"), true);
                    await Task.Delay(2000);
                    // Replaces the whole navigation stack with a fresh DriverHome, so this page is
                    // gone; the result popup is popped only afterwards.
                    Application.Current.MainPage = new NavigationPage(new DriverHome());
                    await PopupNavigation.Instance.PopAsync(true);
                    btnSave.IsEnabled = true;
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    await PopupNavigation.Instance.PushAsync(new ConfirmPopup(SummaryOrderVM.Resources["Warning"], SummaryOrderVM.Resources["SaveNotSuccessfully"], "ALERT"), true);
                    await Task.Delay(2000);
                    await PopupNavigation.Instance.PopAsync(true);
                    btnSave.IsEnabled = true;
                }
            }
            else
            {
                // No waiting indicator was pushed on this path, so the single pop below removes
                // only the warning popup.
                await PopupNavigation.Instance.PushAsync(new ConfirmPopup(SummaryOrderVM.Resources["Warning"], SummaryOrderVM.Resources["SaveNotSuccessfully"], "ALERT"), true);
                await Task.Delay(2000);
                await PopupNavigation.Instance.PopAsync(true);
                btnSave.IsEnabled = true;
            }
        }
        
        /// <summary>
        /// Expands the pallet details; lblLess_Tapped restores exactly the opposite visibility of
        /// the same three elements.
        /// </summary>
        private void lblmore_Tapped(object sender, System.EventArgs e) {
            lblmore.IsVisible = false;
            stackPallets.IsVisible = true;
            lblLess.IsVisible = true;
        }
        
        private void lblLess_Tapped(object sender, System.EventArgs e) {
            lblmore.IsVisible = true;
            stackPallets.IsVisible = false;
            lblLess.IsVisible = false;
        }
        
        /// <summary>
        /// The frame is disabled while the signature popup is being pushed, and the result is
        /// received through a MessagingCenter subscription rather than a return value.
        /// </summary>
        private async void SignatruePic_Tapped(object sender, System.EventArgs e) {
            frameSig.IsEnabled=false;
            await PopupNavigation.Instance.PushAsync(new DriverSignature(), true);
            // The subscriber is the App instance and the message is "IsConfirm" from
            // DriverSignature with an ImageDataModel payload; the subscription is registered after
            // the push has been awaited.
            MessagingCenter.Subscribe<DriverSignature,ImageDataModel>((App)Application.Current, "IsConfirm", (senderX, arg) => {
                // A null payload leaves the earlier image and sigStore untouched, but the
                // subscription is still removed below.
                if (arg!= null)
                {
                    imageSig.Source = ImageSource.FromStream(() => new MemoryStream(arg.ImageBytes));
                    imageSig.HeightRequest = 150;
                    // A new store each time, so signing again discards the previous image instead
                    // of adding a second one to ImageList.
                    sigStore = new ImageStoreModel();
                    sigStore.ImageList.Add(arg);
                }
                // Unsubscribing inside the handler makes each subscription handle a single
                // message; the next tap subscribes again.
                MessagingCenter.Unsubscribe<DriverSignature,ImageDataModel>((App)Application.Current, "IsConfirm");
            });
            // Re-enabled as soon as the push has been awaited, not when the signature message
            // arrives.
            frameSig.IsEnabled=true;
        }

        
        /// <summary>
        /// Hardware back pops this page and returns true so the platform's default back handling
        /// does not also run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Navigation.PopAsync();
            return true;
        }
        
        /// <summary>
        /// Builds one list cell per pallet item: five horizontal rows inside a square frame. Value
        /// labels bind to the item's OrderId, PalletNo, MaterialCode, OldMatCode and LoadQty;
        /// caption labels bind to localized strings from the view model.
        /// </summary>
        private object LoadSummaryItemTemplate() {
            Style baseFont = FindBaseFontStyle();
            StackLayout content = new StackLayout { Orientation = StackOrientation.Vertical };
            // Only the first row gets a top margin of 10, spacing each cell from the previous one.
            content.Children.Add(CreateSummaryRow(
                CreateCaptionLabel("OrderNO", new Thickness(0, 10, 0, 0), baseFont),
                CreateValueLabel("OrderId", new Thickness(0, 10, 0, 0), LayoutOptions.EndAndExpand, baseFont)));
            content.Children.Add(CreateSummaryRow(
                CreateCaptionLabel("PalletNO", new Thickness(0, 0, 0, 0), baseFont),
                CreateValueLabel("PalletNo", new Thickness(0, 0, 0, 0), LayoutOptions.EndAndExpand, baseFont)));
            content.Children.Add(CreateSummaryRow(
                CreateCaptionLabel("MaterialCode", new Thickness(0, 0, 0, 0), baseFont),
                CreateValueLabel("MaterialCode", new Thickness(0, 0, 0, 0), LayoutOptions.EndAndExpand, baseFont)));
            // The OldMatCode row has no caption and is pushed to the right edge, so it sits under
            // the material code value.
            StackLayout oldMatRow = CreateSummaryRow(
                CreateValueLabel("OldMatCode", new Thickness(0, 0, 0, 0), LayoutOptions.End, baseFont));
            oldMatRow.HorizontalOptions = LayoutOptions.EndAndExpand;
            content.Children.Add(oldMatRow);
            // The quantity row ends with a fixed gray unit label whose text is not taken from
            // Resources.
            content.Children.Add(CreateSummaryRow(
                CreateCaptionLabel("LoadQty", new Thickness(0, 0, 0, 0), baseFont),
                CreateValueLabel("LoadQty", new Thickness(0), LayoutOptions.EndAndExpand, baseFont),
                new Label {
                    Margin = new Thickness(0),
                    Text = "ชิ้น",
                    Style = baseFont,
                    TextColor = Color.Gray,
                    FontAttributes = FontAttributes.None,
                    VerticalOptions = LayoutOptions.End
                }));

            // Shadow is set only when running on Android; other platforms get a flat frame.
            Frame frame = new Frame {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HasShadow = Device.RuntimePlatform == Device.Android,
                CornerRadius = 0,
                Content = content
            };
            StackLayout frameHolder = new StackLayout { Padding = new Thickness(0), Margin = new Thickness(0) };
            frameHolder.Children.Add(frame);
            StackLayout cellLayout = new StackLayout { Orientation = StackOrientation.Vertical };
            cellLayout.Children.Add(frameHolder);
            return new ViewCell { View = cellLayout };
        }
        
        /// <summary>
        /// Looks up "BaseFont" first in the page's resources, then in the application's; returns
        /// null when it is missing or is not a Style, which leaves the labels' Style unset.
        /// </summary>
        private Style FindBaseFontStyle() {
            object style;
            if (this.Resources != null && this.Resources.TryGetValue("BaseFont", out style))
                return style as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue("BaseFont", out style))
                return style as Style;
            return null;
        }
        
        /// <summary>
        /// All rows share horizontal orientation with 10 units of left and right padding; children
        /// are added in argument order.
        /// </summary>
        private StackLayout CreateSummaryRow(params View[] children) {
            StackLayout row = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 0)
            };
            foreach (View child in children)
                row.Children.Add(child);
            return row;
        }
        
        private Label CreateCaptionLabel(string resourceKey, Thickness margin, Style style) {
            Label label = new Label {
                Margin = margin,
                Style = style,
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // The binding source is RootContent, so the path resolves against its BindingContext
            // rather than the row's item; for key "OrderNO" the path is
            // "BindingContext.Resources[OrderNO]", read through the Resources indexer.
            label.SetBinding(Label.TextProperty, new Binding("BindingContext.Resources[" + resourceKey + "]", source: RootContent));
            return label;
        }
        
        private Label CreateValueLabel(string path, Thickness margin, LayoutOptions horizontalOptions, Style style) {
            Label label = new Label {
                Margin = margin,
                Style = style,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = horizontalOptions
            };
            // No source is given, so the path resolves against the cell's BindingContext, the
            // pallet item of that row.
            label.SetBinding(Label.TextProperty, new Binding(path));
            return label;
        }
        
        private void __InitComponentRuntime() {
            // Loads the XAML into this page, then each FindByName fetches an element by its
            // x:Name; a name absent from the XAML leaves that field null.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SummaryOrder));
            RootContent = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "RootContent");
            lblmore = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblmore");
            lblLess = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblLess");
            stackPallets = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackPallets");
            stackSumOrder = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "stackSumOrder");
            stackSign = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackSign");
            frameSig = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "frameSig");
            stackSig = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackSig");
            imageSig = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "imageSig");
            stackBtnSign = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackBtnSign");
            btnSave = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnSave");
        }
    }
}

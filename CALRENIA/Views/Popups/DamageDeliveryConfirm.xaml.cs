/*
 * Lets the user enter a damaged quantity for a delivery note, starting from the note's current
 * Damage value. OK writes the parsed number onto the view model's note and publishes that note on
 * "DeliveryItem". Cancel publishes 0 on "IsConfirm" instead, so a caller listens to both message
 * names to learn the outcome.
 */
namespace CALRENIA.Views.Popups
{
    using CALRENIA.ViewModels;
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;
    using System;
    using TMS.Dto;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DamageDeliveryConfirm : PopupPage
    {
        DamageDeliveryConfirmViewModel damageDeliveryConfirmVM;

        public DamageDeliveryConfirm(DeliveryNoteModel DeliveryNote)
        {
            InitializeComponent();
            damageDeliveryConfirmVM = new DamageDeliveryConfirmViewModel(DeliveryNote);
            txtDamageQtyUnit.Keyboard = Keyboard.Numeric;
            txtDamageQtyUnit.Text = Convert.ToString(DeliveryNote.Damage);
            BindingContext = damageDeliveryConfirmVM;
        }

        void btnCancle_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "IsConfirm", 0);
            PopupNavigation.Instance.PopAsync();
        }

        void btnOk_Clicked(object sender, EventArgs e)
        {
            int damage = 0;
            // Blank input counts as 0, and "3" sets Damage to 3. Text that is not an int, such as
            // "2.5" or "abc", returns early and leaves the popup open with nothing sent.
            if (!string.IsNullOrWhiteSpace(txtDamageQtyUnit.Text) && !int.TryParse(txtDamageQtyUnit.Text, out damage))
            {
                return;
            }
            this.damageDeliveryConfirmVM.DeliveryNote.Damage = damage;
            MessagingCenter.Send(this, "DeliveryItem", this.damageDeliveryConfirmVM.DeliveryNote);
            PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Swallowing the back press means the popup closes only through OK or Cancel.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}

/*
 * Holds the pallets for the load check; the setter copies the assigned list, so later changes to
 * the caller's list do not show until it is reassigned.
 */
using System.Collections.Generic;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class LoadCheckViewModel : BaseViewModel
    {
        List<PalletModel> pallets = new List<PalletModel>();
        public List<PalletModel> Pallets
        {
            get { return pallets; }
            set { SetProperty(ref pallets, new List<PalletModel>(value)); }
        }
    }
}

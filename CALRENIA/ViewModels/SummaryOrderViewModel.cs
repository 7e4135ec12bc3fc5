/*
 * Holds the pallets of one order summary. ShipmentNo is taken from the first pallet, or is null
 * when the list is empty. LoadTotal and LoadPalletTotal are settable totals written through
 * SetProperty.
 */
using System.Collections.Generic;
using System.Linq;
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class SummaryOrderViewModel : BaseViewModel
    {
        int loadTotal, loadPalletTotal;
        public List<PalletModel> Pallet { get; }
        public string ShipmentNo { get; }
        public int LoadTotal { get { return loadTotal; } set { SetProperty(ref loadTotal, value); } }
        public int LoadPalletTotal { get { return loadPalletTotal; } set { SetProperty(ref loadPalletTotal, value); } }

        public SummaryOrderViewModel(List<PalletModel> pallets)
        {
            Pallet = pallets;
            ShipmentNo = pallets.Select(p => p.ShipmentNo).FirstOrDefault();
        }
    }
}

/*
 * Offers four pallet types as key/text pairs for up to four pickers, each with its own notifying
 * selection. The keys WOOD, PLASTIC, PAPER and STEEL stay as data, while each shown text comes
 * from the page's Resources under "Pallet" plus the key.
 */
using System.Collections.Generic;

namespace CALRENIA.ViewModels
{
    public class ReturnPalletViewModel : BaseViewModel
    {
        /// <summary>
        /// Each selection is a default KeyValuePair, with null key and value, until a picker sets
        /// it.
        /// </summary>
        KeyValuePair<string, string> unit, unit1, unit2, unit3;
        public List<KeyValuePair<string, string>> TypePalletUnits { get; }
        public KeyValuePair<string, string> SelectedTypePalletUnit { get { return unit; } set { SetProperty(ref unit, value); } }
        public KeyValuePair<string, string> SelectedTypePalletUnit1 { get { return unit1; } set { SetProperty(ref unit1, value); } }
        public KeyValuePair<string, string> SelectedTypePalletUnit2 { get { return unit2; } set { SetProperty(ref unit2, value); } }
        public KeyValuePair<string, string> SelectedTypePalletUnit3 { get { return unit3; } set { SetProperty(ref unit3, value); } }

        public ReturnPalletViewModel()
        {
            TypePalletUnits = new List<KeyValuePair<string, string>>();
            foreach (var type in new[] { "WOOD", "PLASTIC", "PAPER", "STEEL" })
            {
                // E.g. WOOD is shown with the text stored under PalletWOOD.
                TypePalletUnits.Add(new KeyValuePair<string, string>(type, Resources["Pallet" + type]));
            }
        }
    }
}

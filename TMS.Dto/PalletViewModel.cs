/*
 * Bundles pallets, an image store and delivery notes. The constructor creates all three, so none
 * of them is null on a new instance.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class PalletViewModel : BaseModel
    {
        public List<PalletModel> Pallets { get; set; }
        public ImageStoreModel ImageStores { get; set; }
        public List<DeliveryNoteModel> DeliveryNotes { get; set; }
        public PalletViewModel()
        {
            Pallets = new List<PalletModel>();
            ImageStores = new ImageStoreModel();
            DeliveryNotes = new List<DeliveryNoteModel>();
        }
    }
}

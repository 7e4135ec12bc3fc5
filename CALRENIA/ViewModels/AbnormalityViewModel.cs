/*
 * Offers a fixed set of three coded reasons, sorted by their text, and keeps a display string in
 * step with whatever reason is assigned to SelectedReason.
 */
using TMS.Dto;
using System.Collections.Generic;
using System.Linq;

namespace CALRENIA.ViewModels
{
    public class AbnormalityViewModel : BaseViewModel
    {
        private BaseModel _selectedReason;
        public List<BaseModel> Reasons { get; set; }
        public BaseModel SelectedReason
        {
            get { return _selectedReason; }
            set
            {
                SetProperty(ref _selectedReason, value);
                // ReasonText is rebuilt on each assignment, so picking AB002 gives "Reason : "
                // followed by that entry's Text.
                ReasonText = "Reason : " + _selectedReason.Text;
            }
        }

        string reasonText;
        public string ReasonText { get { return reasonText; } set { SetProperty(ref reasonText, value); } }

        public AbnormalityViewModel()
        {
            // Sorting is by Text rather than Code, so list order follows the text comparison, not
            // AB001–AB003.
            Reasons = new List<BaseModel>()
            {
                new BaseModel(){Code="AB001", Text="อุบัติเหตุ" },
                new BaseModel(){Code="AB002",Text="รถเสีย"},
                new BaseModel(){Code="AB003",Text="ยกเลิก"}
            }.OrderBy(c => c.Text).ToList();

        }
    }
}

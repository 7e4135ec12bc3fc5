/*
 * Loads the truck safety check list synchronously when constructed; a failed load leaves the empty
 * list that SafetyService returns on errors.
 */
using System.Collections.Generic;
using TMS.Dto;
using TMS.Services;

namespace CALRENIA.ViewModels
{
    public class SafetyViewModel : BaseViewModel
    {
        public List<SafetyModel> CheckList { get; }

        public SafetyViewModel()
        {
            ISafetyService safetySvc = new SafetyService();
            CheckList = safetySvc.GetCheckList();
        }
    }
}

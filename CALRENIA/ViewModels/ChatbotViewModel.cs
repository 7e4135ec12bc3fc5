/*
 * View model that adds no members or behaviour to BaseViewModel.
 */
using TMS.Dto;

namespace CALRENIA.ViewModels
{
    public class ChatbotViewModel : BaseViewModel
    {
        public ChatbotViewModel()
        {

        }
    }
}

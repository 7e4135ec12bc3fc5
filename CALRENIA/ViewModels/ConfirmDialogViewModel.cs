/*
 * Title and message for confirm and question popups; the two subclasses add nothing but get their
 * own texts through their class names.
 */
namespace CALRENIA.ViewModels
{
    public class ConfirmDialogViewModel : BaseViewModel
    {
        public string DialogTitle { get; set; }
        public string ConfirmMessage { get; set; }
    }

    public class ConfirmPopupViewModel : ConfirmDialogViewModel { }

    public class QuestionPopupViewModel : ConfirmDialogViewModel { }
}

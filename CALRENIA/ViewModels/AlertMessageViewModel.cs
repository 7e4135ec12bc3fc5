/*
 * Plain holder for an alert's message, id and description, whose setters raise no change
 * notifications.
 */
namespace CALRENIA.ViewModels
{
    class AlertMessageViewModel : BaseViewModel
    {
        public string AlertMessage { get; set; }
        public string AlertId { get; set; }
        public string Description { get; set; }

    }
}

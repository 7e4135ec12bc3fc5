/*
 * Describes one notification with recipient, three references and sent and read times.
 * Title/Message and NotiTitle/NotiMessage are separate pairs that this class does not link. The
 * constructor creates DeliveryNote, so it is not null on a new instance.
 */
using System;

namespace TMS.Dto
{
    public class NotificationModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public int NotifyId { get; set; }
        public string Recipient { get; set; }
        public string NotiTitle { get; set; }
        public string NotiMessage { get; set; }
        public string Reference1 { get; set; }
        public string Reference2 { get; set; }
        public string Reference3 { get; set; }
        public DateTime SendedDate { get; set; }
        public DateTime ReadedDate { get; set; }

        public DeliveryNoteModel DeliveryNote { get; set; }
        public NotificationModel()
        {
            DeliveryNote = new DeliveryNoteModel();
        }
    }
}

/*
 * Pairs a timestamp with a message. ToLine renders the date and time, a dash and the message, and
 * ends with a newline so lines can be appended in sequence.
 */
using System;

namespace brimelio.FiscalPOS.UI.Models
{
    public class NotificationModel : ModelBase
    {
        public DateTime Date { get; set; }
        public string Message { get; set; }

        public string ToLine()
        {
            return String.Format("{0} - {1}{2}", this.Date.ToString("dd.MM.yyyy HH:mm:ss"), this.Message, Environment.NewLine);
        }

        public NotificationModel(DateTime date, string message)
        {
            Date = date;
            Message = message;
        }
    }
}

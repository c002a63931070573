/*
 * Builds a System.Net.Mail message from the sender, recipient lists, subject, body and Attach
 * items, and sends it through an SMTP client set up from Credentials. Each Send call creates and
 * disposes its own message and client, so one Mail can be sent more than once. The attachment
 * streams belong to the Attach items and are disposed only by Dispose.
 */
using System;
using System.Net.Mail;
using System.Collections.Generic;

namespace brimeLio.Utilities.Mail
{
    public class Mail : IDisposable
    {
        public string From { get; set; }
        public string FromName { get; set; }
        public List<string> To { get; private set; }
        public List<string> Cc { get; private set; }
        public List<string> Bcc { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool IsBodyHtml { get; set; }

        public Credentials Credentials { get; private set; }
        public List<Attach> Attach { get; private set; }

        public Mail()
        {
            To = new List<string>();
            Cc = new List<string>();
            Bcc = new List<string>();
            Credentials = new Credentials();
            Attach = new List<Attach>();
        }

        public void Send()
        {
            // The using block disposes the message after the send, whether it succeeded or threw.
            using (MailMessage message = new MailMessage{ Subject = Subject, Body = Message, IsBodyHtml = IsBodyHtml})
            {
                // A blank or whitespace FromName falls back to the bare address, so no empty
                // display name is sent.
                if (!string.IsNullOrWhiteSpace(FromName))
                    message.From = new MailAddress(From, FromName);
                else
                    message.From = new MailAddress(From);

                foreach (string address in To)
                    message.To.Add(address);
                foreach (string address in Cc)
                    message.CC.Add(address);
                foreach (string address in Bcc)
                    message.Bcc.Add(address);
                // Each attachment wraps the item's own stream, named by FileName, so no file is
                // read from disk here.
                foreach(Attach att in  Attach)
                    message.Attachments.Add(new System.Net.Mail.Attachment(att.FileData, att.FileName));

                SmtpClient client = new SmtpClient
                {
                    Host = Credentials.Host,
                    Port = Credentials.Port,
                    UseDefaultCredentials = Credentials.UseDefaultCredentials()
                };

                // Account, password and the SSL flag are applied only when Credentials reports
                // that default credentials are not used. Otherwise Host and Port are the only
                // settings taken.
                if (client.UseDefaultCredentials == false)
                {
                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    client.Credentials = new System.Net.NetworkCredential(Credentials.User, Credentials.Password);
                    client.EnableSsl = Credentials.EnableSsl;
                }

                try
                {
                    client.Send(message);
                }
                finally
                {
                    // The streams stay with the Attach items: taken out so the message's dispose
                    // leaves them open, and rewound for the next send.
                    message.Attachments.Clear();
                    client.Dispose();
                    Attach.ForEach((P) => { if (P.FileData.CanSeek) P.FileData.Position = 0; });
                }
            }
        }

        /// <summary>
        /// Disposes every attachment stream, then leaves Attach and Credentials null, so Send
        /// cannot run on this object afterwards.
        /// </summary>
        public void Dispose()
        {
            Attach.ForEach((P) => { P.Dispose(); });
            Attach = null;
            Credentials = null;
        }
    }
}

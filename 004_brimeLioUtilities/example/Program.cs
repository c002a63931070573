/*
 * Runs one sample from each utility area in turn and prints each result to the console: text
 * formatting, config conversion, string encryption, a job queue, a recurrence and a local TCP
 * exchange. The exit code reports only the TCP part: 0 when the server received the client's text,
 * 1 otherwise.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using brimeLio.Utilities;
using brimeLio.Utilities.Formaters;
using brimeLio.Utilities.Protocol;
using brimeLio.Utilities.Recurrence;
using brimeLio.Utilities.Task;

namespace brimeLio.Utilities.Example
{
    /// <summary>
    /// Uses a few of the library's jobs as a caller would and prints what they give.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // A fixed date keeps the printed results the same from run to run.
            var now = new DateTime(2024, 5, 10, 9, 30, 0);
            Console.WriteLine("Date:          {0}", DateTimeToText.FormatDDMMMYYYYHHMM(now));
            Console.WriteLine("Number:        {0}", NumberToText.FormatedText(1234567.891m));
            Console.WriteLine("Phone:         {0}", PhoneNumberFormater.FormatedPhoneNumber("(021) 123-4567"));
            Console.WriteLine("Config value:  {0}", Tools.Convert<decimal>(" 9.00 "));

            const string text = "Bună ziua, ăîșțâ";
            var encrypted = Crypto.EncryptN4(text, "parola");
            Console.WriteLine("Encrypted:     {0}", encrypted);
            Console.WriteLine("Decrypted:     {0}", Crypto.DecryptN4(encrypted, "parola"));

            var done = new ConcurrentQueue<string>();
            using (var queue = new QueueTask())
            {
                foreach (var name in new[] { "bon 1", "bon 2", "raport Z" })
                    queue.Add(new QueueJob(() => done.Enqueue(name)));
                // Waits for the queued jobs before disposal; done is then printed in the order in
                // which the jobs enqueued their names.
                queue.Wait();
            }
            Console.WriteLine("Queue order:   {0}", string.Join(", ", done));

            var daily = new BaseRecurrence();
            daily.RecurrenceInfo.Start = new DateTime(2024, 5, 1, 8, 0, 0);
            // The XML is wrapped in a Recurrence element with a type attribute, which is the form
            // RecurenceInfo reads back.
            var stored = "<Recurrence type=\"0\">" + daily.ToXml() + "</Recurrence>";
            Console.WriteLine("Next Z report: {0}", DateTimeToText.FormatDDMMMYYYYHHMM(BaseRecurrence.RecurenceInfo(stored).NextOccurence(now, null)));

            // Port 0 lets the system pick a free port; the listener runs only long enough to learn
            // that number for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string received = null;
            using (var server = new SocketTCP(port) { ReceivedText = P => received = P })
            using (var client = new SocketTCP(port) { ConnectionMode = SocketTCPConnectionMode.Client })
            {
                server.Connect();
                client.Connect();
                client.Send("sertar deschis");
                // Waits at most 100 × 20 ms, about two seconds, for ReceivedText to fire.
                for (var i = 0; i < 100 && received == null; i++)
                    Thread.Sleep(20);
            }
            Console.WriteLine("TCP received:  {0}", received);
            return received == null ? 1 : 0;
        }
    }
}

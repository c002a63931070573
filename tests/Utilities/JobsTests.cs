/*
 * Runs one xUnit fact for each of several utility areas: the audit log, guarded delegate calls,
 * commands, encryption, formatters, command-line arguments, rounding adjustment, process
 * information, regular expressions, one-at-a-time jobs and cloning. Two helpers here are also used
 * by other test classes. Until polls for work that finishes on another thread, and InCulture runs
 * a callback under a named culture. The log test writes into a new folder under the temp path and
 * deletes it at the end. The arguments test sets the static CommandLineArguments.Arguments and
 * leaves it set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using brimeLio.Utilities;
using brimeLio.Utilities.Delegate;
using brimeLio.Utilities.Exceptions;
using brimeLio.Utilities.Extensions;
using brimeLio.Utilities.Formaters;
using brimeLio.Utilities.Generics;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Utilities
{
    public class JobsTests
    {
        /// <summary>
        /// Polls every 20 ms until the condition holds or the time limit passes, then returns
        /// without failing either way. Callers must assert afterwards, so a timeout shows up as the
        /// next assertion failing. With the default 5000 ms, a condition that never holds costs
        /// about five seconds.
        /// </summary>
        internal static void Until(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before each sleep, so a condition that already holds
            // returns at once.
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
                Thread.Sleep(20);
        }

        /// <summary>
        /// Swaps the thread's culture only for the callback. The finally block puts the old culture
        /// back even if the callback throws, so later tests on the same thread are not affected.
        /// </summary>
        internal static T InCulture<T>(string name, Func<T> callback)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(name);
            try { return callback(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void Audit_writes_lines_and_exceptions_to_its_log_file()
        {
            // A new GUID-named folder keeps this run's log apart from any other run's.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var audit = new Audit(folder, "casa");
            audit.ToLog("Bon {0} tiparit", 12);
            audit.ToLog(new InvalidOperationException("imprimanta oprita"));

            // The test expects the log at Logs/<name>/<name>.log under the folder passed to Audit,
            // with "casa" as the name.
            var file = Path.Combine(folder, "Logs", "casa", "casa.log");
            // Read errors become an empty string, so a file not yet created or still held by the
            // writer counts as "not written yet" while polling.
            Func<string> text = () => { try { return File.ReadAllText(file); } catch { return ""; } };
            // Waits for the text of the exception, which was logged second, and then checks both
            // entries.
            Until(() => text().Contains("imprimanta oprita"));
            // The argument 12 must be filled into the format text, and the entry must start with a
            // tab.
            Assert.Contains("\tBon 12 tiparit", text());
            Assert.Contains("ERROR: System.InvalidOperationException: imprimanta oprita", text());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DelegateInvoke_sorts_the_exceptions_of_the_delegates_it_runs()
        {
            Exception reported = null;
            string shown = null;
            // WithLog is false, so failures go only to the two callbacks: ApplicationException
            // receives unexpected exceptions and UserErrorMessage receives a title and a message.
            using (var invoke = new DelegateInvoke { WithLog = false, ApplicationException = e => reported = e, UserErrorMessage = (title, message) => shown = title + ": " + message })
            {
                invoke.InvokeSafe(() => { throw new InvalidOperationException("defect"); });
                Assert.IsType<InvalidOperationException>(reported);

                // The ManagedException is only the inner exception of a plain Exception. It is
                // still expected to reach UserErrorMessage with its Title and message.
                invoke.InvokeSafe<int>(value => { throw new Exception("wrap", new ManagedException("Suma invalida") { Title = "Casa" }); }, 5);
                Assert.Equal("Casa: Suma invalida", shown);

                reported = null;
                var total = 1;
                // The ref delegate raises total from 1 to 3 and returns 3. InvokeSafe must pass
                // both the ref value and the result through, with no error reported.
                DelegateBase.GenericSenderRefArgumentWithResultDelegate<string, int, int> add = (string sender, ref int value) => value += 2;
                Assert.Equal(3, invoke.InvokeSafe(add, "x", ref total));
                Assert.Null(reported);
                Assert.Equal(0, DelegateHelper.InvokeCount("test"));
            }
        }

        [Fact]
        public void CommandBase_can_be_clicked_before_and_after_a_handler_is_set()
        {
            using (var command = new CommandBase("Plata") { Tag = "numerar" })
            {
                // Clicking before any handler is set must not throw.
                command.Click(command);
                string clicked = null;
                command.Click = c => clicked = c.Text + " " + c.TypedTag<string>();
                command.Click(command);
                Assert.Equal("Plata numerar", clicked);
                // The tag holds a string, so asking for it as int is expected to give 0 rather
                // than throw.
                Assert.Equal(0, command.TypedTag<int>());
            }
        }

        [Fact]
        public void Crypto_round_trips_romanian_text_and_a_wrong_password_does_not_decrypt()
        {
            const string text = "Bună ziua, ăîșțâ ĂÎȘȚÂ";
            var encrypted = Crypto.Encrypt(text, "parola");
            Assert.NotEqual(text, encrypted);
            Assert.Equal(text, Crypto.Decrypt(encrypted, "parola"));
            // A wrong password must return some other text. If it threw instead, the test would
            // fail.
            Assert.NotEqual(text, Crypto.Decrypt(encrypted, "alta parola"));

            // The N4 pair is tested separately and must meet the same round-trip and
            // wrong-password rules.
            var encryptedN4 = Crypto.EncryptN4(text, "parola");
            Assert.Equal(text, Crypto.DecryptN4(encryptedN4, "parola"));
            Assert.NotEqual(text, Crypto.DecryptN4(encryptedN4, "alta parola"));

            // TextHash must give the same result for the same text, and appending a single
            // character must change it.
            Assert.Equal(Crypto.TextHash(text), Crypto.TextHash(text));
            Assert.NotEqual(Crypto.TextHash(text), Crypto.TextHash(text + "."));
        }

        [Fact]
        public void Formaters_format_dates_numbers_phone_numbers_and_texts()
        {
            // en-US fixes the English month abbreviation in "10-May-2024 09:05".
            Assert.Equal("10-May-2024 09:05", InCulture("en-US", () => DateTimeToText.FormatDDMMMYYYYHHMM(new DateTime(2024, 5, 10, 9, 5, 0))));
            // Even under en-US, the expected text groups thousands with a space and keeps two
            // decimals.
            Assert.Equal("1 234.50", InCulture("en-US", () => NumberToText.FormatedText(1234.5m)));
            // Under ro-RO the decimal separator becomes a comma. With the arguments 1 and false
            // the result keeps one decimal: -1 234,5.
            Assert.Equal("-1 234,5", InCulture("ro-RO", () => NumberToText.FormatedText(-1234.5m, 1, false)));
            // The punctuation is dropped and the ten digits 5551234567 are regrouped 4-3-3 as
            // 5551-234-567.
            Assert.Equal("5551-234-567", PhoneNumberFormater.FormatedPhoneNumber("(555) 123-4567"));
            // The same formatting is expected when the formatter is used as the provider for
            // string.Format.
            Assert.Equal("5551-234-567", string.Format(new PhoneNumberFormater(), "{0}", "555.123.4567"));
            // Null and whitespace-only pieces are skipped, so only "Bon" and "Z" are joined.
            Assert.Equal("Bon, Z", Text.JoinStringWithComma("Bon", " ", null, "Z"));
            Assert.Equal("00042", 42.ZeroAheadInt(5));
            // The padding is split evenly: 6 - 2 = 4 spaces, two on each side.
            Assert.Equal("  ab  ", "ab".PadCenter(6));
        }

        [Fact]
        public void Generics_read_arguments_and_spread_a_rounding_difference()
        {
            CommandLineArguments.Arguments = new[] { "/port:8080", "/user:admin" };
            // The argument is looked up by its bare name, without the slash or the colon.
            Assert.Equal("admin", CommandLineArguments.ArgumentValue("user"));
            Assert.Null(CommandLineArguments.ArgumentValue("host"));

            var lines = new List<KeyValueObject<string, decimal>>
            {
                new KeyValueObject<string, decimal> { Key = "a", Value = 33.33m },
                new KeyValueObject<string, decimal> { Key = "b", Value = 33.33m },
                new KeyValueObject<string, decimal> { Key = "c", Value = 33.31m },
            };
            // The lines sum to 99.97, so 0.03 is missing from the target 100. Each line's step
            // caps what it may take: a takes its full 0.02, b the remaining 0.01, and c's step of
            // 0 leaves it at 33.31, so the total becomes 100.00.
            using (var adjustment = new DecimalAdjustment<KeyValueObject<string, decimal>>(P => P.Value, (P, value) => P.Value += value, P => P.Key == "c" ? 0 : 0.02m, lines, 100m))
                adjustment.Run();
            Assert.Equal(new[] { 33.35m, 33.34m, 33.31m }, lines.Select(P => P.Value));
        }

        [Fact]
        public void Process_information_file_names_numbers_and_one_at_a_time_jobs()
        {
            // ProcessInfo reads the running test process, and both values are expected as
            // non-empty strings.
            var info = new ProcessInfo(Process.GetCurrentProcess());
            Assert.False(string.IsNullOrEmpty(info.StartTime));
            Assert.False(string.IsNullOrEmpty(info.CPUsage));

            Assert.True(RegularExpression.IsNaturalNumber("007"));
            // All zeros is not a natural number, though "007" with leading zeros is.
            Assert.False(RegularExpression.IsNaturalNumber("000"));
            Assert.False(RegularExpression.IsPositiveNumber("1.2.3"));
            Assert.True(RegularExpression.IsPhoneNumber("+40 (21) 123-4567"));
            // The slash is replaced by an underscore.
            Assert.Equal("bon_z.txt", RegularExpression.MakeValidFileName("bon/z.txt"));

            var calls = new List<string>();
            var shared = new SharedJob { BeginJob = P => calls.Add("begin " + P), EndJob = () => calls.Add("end") };
            // Begin and End are each called twice, but the expected calls show BeginJob ran once,
            // with the first argument, and EndJob ran once.
            shared.Begin(1); shared.Begin(2); shared.End(); shared.End();
            Assert.Equal(new[] { "begin 1", "end" }, calls);

            var lockJob = new LockJob();
            int inside = 0, most = 0;
            // All four threads lock the same key, "casa", so their callbacks must not overlap.
            var threads = Enumerable.Range(0, 4).Select(P => new Thread(() => lockJob.LockInstance("casa", () =>
            {
                // The interlocked counter records how many callbacks are inside at once, and most
                // keeps the highest count seen. The 20 ms sleep widens the window in which an
                // overlap would show.
                most = Math.Max(most, Interlocked.Increment(ref inside));
                Thread.Sleep(20);
                Interlocked.Decrement(ref inside);
            }))).ToList();
            threads.ForEach(P => P.Start());
            threads.ForEach(P => P.Join());
            Assert.Equal(1, most);
        }

        private class Receipt { public int Number { get; set; } }
        private class FiscalReceipt : Receipt { public string Operator { get; set; } }
        private struct ReceiptLine { public string Name { get; set; } }

        [Fact]
        public void SystemExtension_clones_objects_and_reads_table_rows()
        {
            // The variable's type is Receipt while the object is a FiscalReceipt, and Clone must
            // still return a copy with Number 12.
            Receipt receipt = new FiscalReceipt { Number = 12, Operator = "Ana" };
            Assert.Equal(12, receipt.Clone().Number);

            var table = new System.Data.DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("Apa plata");
            // The column "Name" must fill the property of the same name, even on a struct.
            Assert.Equal("Apa plata", table.ToList<ReceiptLine>().Single().Name);
        }
    }
}

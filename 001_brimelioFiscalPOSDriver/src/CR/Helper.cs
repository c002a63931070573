/*
 * Static helpers for the driver. They filter receipt items and convert them to typed values, check
 * barcode text against each symbology's length and character set, and pad, repeat or align text to
 * a fixed line width. They also manage job files in the queue folder: numbered batch file names,
 * job files named by GUID, and reading those jobs back into a map by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using brimeLio.Utilities;
using brimelio.FiscalPOS.Driver.Common;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using Newtonsoft.Json;

namespace brimelio.FiscalPOS.Driver.CR
{
    public static class Helper
    {
        /// <summary>
        /// Null input gives an empty array. Items whose type is not in supportedTypes are dropped,
        /// so calling with no types drops everything. Each kept item is converted to its typed
        /// value, then only items that report a valid value are returned, in their original order.
        /// </summary>
        public static Item[] JsonToObject(Item[] items, params ItemType[] supportedTypes)
        {
            if (items == null)
            {
                return new Item[] { };
            }

            Item[] output = items.Where(P => supportedTypes.Contains(P.ItemType)).ToArray();
            foreach (Item item in output)
            {
                switch (item.ItemType)
                {
                    case ItemType.Order:
                        item.ToValue<Order>();
                        break;
                    case ItemType.BarCode:
                        item.ToValue<BarCode>();
                        break;
                    case ItemType.Delimitator:
                        item.ToValue<Delimitator>();
                        break;
                    case ItemType.FreeText:
                        item.ToValue<FreeText>();
                        break;
                    case ItemType.CustomerDisplay:
                        item.ToValue<CustomerDisplay>();
                        break;
                    case ItemType.Discount:
                    case ItemType.SubtotalDiscount:
                        item.ToValue<Discount>();
                        break;
                }
            }

            output = output.Where(P => P.IsValidValue()).ToArray();

            return output;
        }

        /// <summary>
        /// Only checks that the code is non-empty and all digits; length and check digit are not
        /// checked.
        /// </summary>
        public static bool IsBarCodeEAN(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            return IsNumeric(code);
        }

        public static bool IsBarCode128(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            // Code 128 text must be 3 to 31 characters of printable ASCII.
            if ((code.Length < 3) || (code.Length > 31))
            {
                return false;
            }

            return IsAscii(code);
        }

        public static bool IsQRCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            // QR text must be 3 to 279 characters of printable ASCII.
            if ((code.Length < 3) || (code.Length > 279))
            {
                return false;
            }

            return IsAscii(code);
        }

        public static bool IsInterleave2of5(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            // Interleaved 2 of 5 text must be 3 to 22 characters, all numeric.
            if ((code.Length < 3) || (code.Length > 22))
            {
                return false;
            }

            return IsNumeric(code);
        }

        private static bool IsAscii(string text)
        {
            bool output = true;

            foreach (char item in text)
            {
                int charCode = item;
                // Accepts codes 32 to 127 inclusive, so tabs, line breaks and any non-ASCII
                // character fail.
                output = (output && (charCode >= 32) && (charCode <= 127));
                if (!output)
                {
                    break;
                }
            }

            return output;
        }

        private static bool IsNumeric(string text)
        {
            bool output = true;

            foreach (char item in text)
            {
                // Char.IsNumber accepts any Unicode numeric character, including digits from other
                // scripts and symbols such as '½', not only 0 to 9.
                output = output && Char.IsNumber(item);
                if (!output)
                {
                    break;
                }
            }

            return output;
        }

        public static string CustomerDisplayReadyText(string text, short lineLength)
        {
            // Null is treated as empty, and appending lineLength spaces means the text given to
            // TextLeft is never shorter than lineLength.
            return Tools.TextLeft((text ?? "") + new string(' ', lineLength), lineLength);
        }

        /// <summary>
        /// Alternates a leading and a trailing space until the length reaches lineLength. "ab" with
        /// lineLength 4 becomes " ab ". Longer text is returned unchanged, and null text throws.
        /// </summary>
        public static string FreeTextCentered(string text, ushort lineLength)
        {
            string output = text;
            bool padLeft = true;

            while (output.Length < lineLength)
            {
                output = (padLeft ? " " : "") + output + (!padLeft ? " " : "");
                padLeft = !padLeft;
            }

            return output;
        }

        public static string FreeTextDuplicate(string text, ushort lineLength)
        {
            // Empty or null text is returned at once; otherwise the loop below could never grow
            // it.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            string output = text;

            // Repeats the text until it is longer than lineLength, then cuts it down. "ab" with
            // lineLength 5 goes ab, abab, ababab and becomes "ababa"; with lineLength 0 the result
            // is "".
            while (output.Length <= lineLength)
            {
                output += text;
            }

            if (output.Length > lineLength)
            {
                output = output.Substring(0, lineLength);
            }

            return output;
        }

        public static string FreeTextLeftRight(string leftText, string rightText, ushort lineLength)
        {
            // Reserves one more character than the two texts. "A" and "B" with lineLength 10 give
            // 7 spaces, a 9-character line. At least one space is kept, so texts that are too long
            // stay apart and the line runs past lineLength. Null text throws here.
            int spaceCount = lineLength - leftText.Length - rightText.Length - 1;

            if (spaceCount < 1)
            {
                spaceCount = 1;
            }

            return leftText + new string(' ', spaceCount) + rightText;
        }

        /// <summary>
        /// Builds the next numbered job file path without creating the file, creating the queue
        /// folder if needed. Files like 000007_X.txt and 000012_Y.txt give
        /// 000013_{CommandType}.txt, with _{JobKey} before .txt when a key is set. A prefix before
        /// the first '_' that is not a number is ignored.
        /// </summary>
        public static FileInfo LastBatch(QueueJob job)
        {
            int lastNumber = 0;
            string folder = Core.QueueFolder();
            DirectoryInfo di = new DirectoryInfo(folder);

            if (!di.Exists)
            {
                di.Create();
            }

            FileInfo[] jobs = di.GetFiles("*_*.txt");
            foreach (FileInfo item in jobs)
            {
                int number = 0;
                if (Int32.TryParse(item.Name.Substring(0, item.Name.IndexOf('_')), out number))
                {
                    lastNumber = Math.Max(lastNumber, number);
                }
            }

            lastNumber++;

            string fileName = lastNumber.ToString("000000") + "_" + job.CommandType;
            if (!string.IsNullOrEmpty(job.JobKey))
            {
                fileName += "_" + job.JobKey;
            }

            fileName += ".txt";

            return new FileInfo(Path.Combine(folder, fileName));
        }

        public static BatchJob SetBatchJob(BatchJob job)
        {
            if ((job == null) || string.IsNullOrEmpty(job.Key))
            {
                return null;
            }

            // The hyphen-free GUID has no underscore, so LastBatch's "*_*.txt" scan never counts
            // these files. A job without a Key is not written and gives null.
            string fileName = Guid.NewGuid().ToString().Replace("-", "") + ".txt";
            string text = Routines.JsonText(job);
            File.WriteAllText(Path.Combine(Core.QueueFolder(), fileName), text);
            job.FileName = fileName;

            return job;
        }

        public static void DelBatchJob(BatchJob job)
        {
            if ((job == null) || string.IsNullOrEmpty(job.FileName))
            {
                return;
            }

            // A file that no longer exists is skipped without error.
            FileInfo pendingJob = new FileInfo(Path.Combine(Core.QueueFolder(), job.FileName));
            if (pendingJob.Exists)
            {
                pendingJob.Delete();
            }
        }

        public static Dictionary<string, BatchJob> GetBatches()
        {
            Dictionary<string, BatchJob> output = new Dictionary<string, BatchJob>();

            DirectoryInfo di = new DirectoryInfo(Core.QueueFolder());
            // Also matches the numbered batch files; a file whose JSON fails to parse or has no
            // Key is skipped, and if two files share a key, the first one listed is kept.
            FileInfo[] jobs = di.GetFiles("*.txt");

            foreach (FileInfo item in jobs)
            {
                BatchJob job = null;
                try
                {
                    job = JsonConvert.DeserializeObject<BatchJob>(File.ReadAllText(item.FullName));
                }
                catch (JsonException)
                {
                }
                if ((job != null) && (!string.IsNullOrEmpty(job.Key)))
                {
                    // Set from the real file name so DelBatchJob can later delete this exact file.
                    job.FileName = item.Name;

                    if (!output.ContainsKey(job.Key))
                    {
                        output.Add(job.Key, job);
                    }
                }
            }

            return output;
        }
    }
}

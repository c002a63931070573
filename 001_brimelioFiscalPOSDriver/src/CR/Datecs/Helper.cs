/*
 * Static helpers for the Datecs driver that turn report requests into the short codes and fixed
 * text labels sent to the device or used in exports, convert between .NET values and the device's
 * text forms for dates and numbers, and write report output to disk. The mapping methods are plain
 * switches that share no state, and an unmatched input gives an empty string or a fallback code
 * instead of an exception. The file writers create the target folder when needed and replace any
 * existing file. ANAFDirectoryPath empties its folder on each call, so it must run before reports
 * are written there, not after.
 */
using System;
using System.Linq;
using System.Text;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Model.Request;
using System.IO;
using brimeLio.Utilities;

namespace brimelio.FiscalPOS.Driver.CR.Datecs
{
    public static class Helper
    {
        #region FiscalMemory
        /// <summary>
        /// The code depends on two things: Paper output gives "0" for Short and "1" for Large, and
        /// any other output type gives "10" and "11". A detail type other than Short or Large
        /// leaves the empty string in either branch. For example, a non-paper Large request returns
        /// "11".
        /// </summary>
        public static string FiscalMemoryReportTypeParameter(FiscalMemoryReportArgument argument)
        {
            string ret = "";

            if (argument.OutputType == FiscalMemoryReportOutputType.Paper)
            {
                switch (argument.DetailType)
                {
                    case FiscalMemoryReportDetailType.Short:
                        ret = "0";
                        break;
                    case FiscalMemoryReportDetailType.Large:
                        ret = "1";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (argument.DetailType)
                {
                    case FiscalMemoryReportDetailType.Short:
                        ret = "10";
                        break;
                    case FiscalMemoryReportDetailType.Large:
                        ret = "11";
                        break;
                    default:
                        break;
                }
            }

            return ret;
        }
        #endregion FiscalMemory

        #region ElectronicJournal
        /// <summary>
        /// Search-by-date variant: ZReports and FullEJContentPerZReport share code "2"; CashDrawerIO
        /// (the paid-out documents) goes as "0", as in the by-number mapping below.
        /// </summary>
        public static string ElectronicJournalDocumentTypeParameterOnSearchByDate(ElectronicJournalReportType reportType)
        {
            string retValue = "";

            switch (reportType)
            {
                case ElectronicJournalReportType.FiscalReceipts: retValue = "1"; break;
                case ElectronicJournalReportType.ZReports:
                // FullEJContentPerZReport goes as "2" here, while the by-number mapping below has
                // no case for it.
                case ElectronicJournalReportType.FullEJContentPerZReport: retValue = "2"; break;
                case ElectronicJournalReportType.InvoiceReceipts: retValue = "3"; break;
                case ElectronicJournalReportType.NonFiscalReceipts: retValue = "4"; break;
                // AllDocuments, CashDrawerIO and any unlisted type send "0".
                case ElectronicJournalReportType.AllDocuments:
                case ElectronicJournalReportType.CashDrawerIO:
                default: retValue = "0"; break;
            }

            return retValue;
        }

        /// <summary>
        /// By-number variant: ZReports gets its own "2", CashDrawerIO shares "0", and any unlisted
        /// type falls to "20".
        /// </summary>
        public static string ElectronicJournalDocumentTypeParameter(ElectronicJournalReportType reportType)
        {
            string retValue = "";

            switch (reportType)
            {
                case ElectronicJournalReportType.AllDocuments:
                case ElectronicJournalReportType.CashDrawerIO: retValue = "0"; break;
                case ElectronicJournalReportType.FiscalReceipts: retValue = "1"; break;
                case ElectronicJournalReportType.ZReports: retValue = "2"; break;
                case ElectronicJournalReportType.InvoiceReceipts: retValue = "3"; break;
                case ElectronicJournalReportType.NonFiscalReceipts: retValue = "4"; break;
                // FullEJContentPerZReport has no case in this switch, so it lands here as "20",
                // unlike the by-date mapping, which sends it as "2".
                default:
                    retValue = "20"; break;
            }

            return retValue;
        }

        /// <summary>
        /// Unlisted types, such as EJDetailedReport, return an empty label.
        /// </summary>
        public static string ElectronicJournalDocumentExportReportTypeText(ElectronicJournalReportType reportType)
        {
            string retValue = "";

            switch (reportType)
            {
                case ElectronicJournalReportType.AllDocuments:
                    retValue = "RAPORT TOATE BONURI";
                    break;
                case ElectronicJournalReportType.FiscalReceipts:
                    retValue = "RAPORT BF";
                    break;
                case ElectronicJournalReportType.ZReports:
                    retValue = "RAPORT Z";
                    break;
                case ElectronicJournalReportType.InvoiceReceipts:
                    retValue = "RAPORT BF CIF CLIENT";
                    break;
                case ElectronicJournalReportType.NonFiscalReceipts:
                    retValue = "RAPORT BNEFISCALE";
                    break;
                case ElectronicJournalReportType.FullEJContentPerZReport:
                    retValue = "RAPORT JE";
                    break;
                case ElectronicJournalReportType.CashDrawerIO:
                    retValue = "RAPORT +/- SERTAR";
                    break;
            }

            return retValue;
        }

        public static string ElectronicJournalDocumentExportSearchByText(ElectronicJournalReportType reportType)
        {
            string retValue = "";

            switch (reportType)
            {
                case ElectronicJournalReportType.AllDocuments:
                case ElectronicJournalReportType.FullEJContentPerZReport:
                case ElectronicJournalReportType.CashDrawerIO:
                    retValue = "DUPA NR. BON"; break;
                case ElectronicJournalReportType.FiscalReceipts: retValue = "DUPA NR. BF"; break;
                case ElectronicJournalReportType.ZReports: retValue = "DUPA NR. Z"; break;
                // InvoiceReceipts reuses the fiscal receipt label, and any type without a case
                // returns the empty string.
                case ElectronicJournalReportType.InvoiceReceipts: retValue = "DUPA NR. BF"; break;
                case ElectronicJournalReportType.NonFiscalReceipts: retValue = "DUPA NR. BNF"; break;
            }

            return retValue;
        }

        /// <summary>
        /// Puts the arguments into the directory-first order that WriteSomeReport takes;
        /// WriteEJReport below does the same, so the two differ only in name.
        /// </summary>
        public static string WriteFMReport(string fileName, string fileContent, string destinationFolder)
        {
            return Helper.WriteSomeReport(destinationFolder, fileName, fileContent);
        }

        public static string WriteEJReport(string fileName, string fileContent, string destinationFolder)
        {
            return Helper.WriteSomeReport(destinationFolder, fileName, fileContent);
        }

        /// <summary>
        /// Creates the directory if it is missing and deletes any file with the same name, so the
        /// file ends up holding only fileContent, written with File.WriteAllText's default UTF-8
        /// encoding. Returns the combined path, which stays relative if directoryPath is relative.
        /// </summary>
        public static string WriteSomeReport(string directoryPath, string fileName, string fileContent)
        {
            // create dir
            DirectoryInfo di = new DirectoryInfo(directoryPath);
            if (!di.Exists)
            {
                di.Create();
            }

            // write data
            string filePath = Path.Combine(directoryPath, fileName);
            FileInfo fi = new FileInfo(filePath);
            if (fi.Exists)
            {
                fi.Delete();
            }

            File.WriteAllText(filePath, fileContent);

            return filePath;
        }

        /// <summary>
        /// Byte overload of the writer above, for content that must reach the file unchanged with
        /// no text encoding applied.
        /// </summary>
        public static string WriteSomeReport(string directoryPath, string fileName, byte[] fileContent)
        {
            // create dir
            DirectoryInfo di = new DirectoryInfo(directoryPath);
            if (!di.Exists)
            {
                di.Create();
            }

            // write data
            string filePath = Path.Combine(directoryPath, fileName);
            FileInfo fi = new FileInfo(filePath);
            if (fi.Exists)
            {
                fi.Delete();
            }

            File.WriteAllBytes(filePath, fileContent);

            return filePath;
        }

        public static string ANAFDirectoryPath(string destinationFolder)
        {
            string workDir = Path.Combine(Core.ApplicationPath(), "Reports", "ANAF", destinationFolder);
            DirectoryInfo di = new DirectoryInfo(workDir);
            // The folder is deleted with the files and subfolders it holds, then created empty.
            if (di.Exists)
            {
                di.Delete(true);
            }
            // Create runs in both branches, so the returned folder always exists and is empty, and
            // any reports already in it are lost on each call.
            di.Create();
            return workDir;
        }
        #endregion ElectronicJournal

        public static string SYSDateToCRDate(DateTime date, bool handleDST = true)
        {
            // Produces the device form dd-MM-yy HH:mm:ss, with a two-digit year and a 24-hour
            // clock, which is the layout CRDateToSYSDate reads back by position.
            string d = string.Format("{0} {1}", date.ToString("dd-MM-yy"), date.ToString("HH:mm:ss"));

            // The " DST" suffix is added only when handleDST is true and the date falls in
            // daylight saving time; CRDateToSYSDate ignores it because it reads only fixed
            // offsets.
            if (date.IsDaylightSavingTime() & handleDST)
            {
                d += " DST";
            }
            return d;
        }

        public static DateTime CRDateToSYSDate(string date)
        {
            int d, m, y, h, min, s;

            // Day, month and year are read at offsets 0, 3 and 6, so text shorter than eight
            // characters throws. The two-digit year is always placed in the 2000s, so "99" becomes
            // 2099.
            d = int.Parse(date.Substring(0, 2));
            m = int.Parse(date.Substring(3, 2));
            y = 2000 + int.Parse(date.Substring(6, 2));

            // Each time field is read only when the text holds it, so "05-03-24" gives
            // midnight. Invalid digits or dates throw.
            h = date.Length >= 11 ? int.Parse(date.Substring(9, 2)) : 0;
            min = date.Length >= 14 ? int.Parse(date.Substring(12, 2)) : 0;
            s = date.Length >= 17 ? int.Parse(date.Substring(15, 2)) : 0;
            return new DateTime(y, m, d, h, min, s);
        }

        public static decimal CRDecimalToSYSDecimal(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0m;
            }

            // The number of digits after the point sets the divisor. For "123.45", the point is at
            // index 3 and the length is 6, so pow is 2. Removing the point gives "12345", and
            // 12345 / 100 returns 123.45.
            int pointIndex = text.IndexOf(".");
            double pow;
            if (pointIndex > 0)
            {
                pow = text.Length - pointIndex - 1;
            }
            else
            {
                pow = 0;
            }

            text = text.Replace(".", "");

            // The value passes through double before the decimal cast, so it carries double
            // precision rather than exact decimal digits.
            return (decimal)(brimeLio.Utilities.Tools.Convert<double>(text) / (pow > 0 ? Math.Pow(10, pow) : 1));
        }

        public static bool TryCRDateToSYSDate(string date, out DateTime? value)
        {
            // Any exception from the parse, including one from null or too-short text, is caught
            // here; the method then returns false and value stays null.
            var parsed = true;
            value = null;
            try
            {
                value = CRDateToSYSDate(date);
            }
            catch
            {
                parsed = false;
            }
            return parsed;
        }

        public static byte[] OneByteHeadOff(byte[] data)
        {
            // An empty array is returned as the same instance. Any other array yields a new array
            // without its first byte, and a null array throws.
            if (data.Length == 0)
            {
                return data;
            }

            return data.Skip(1).ToArray();
        }

        public static string ReplaceUnicodeToRtfCode(string input)
        {
            // Null input gives an empty string. Each "Ã" becomes the RTF font-switch and
            // hex-escape text shown, so the result fits RTF output only.
            return (input ?? "").Replace("Ã", @"\f1\'c3");
        }
    }
}

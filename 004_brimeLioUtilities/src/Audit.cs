/*
 * Appends timestamped text lines to per-name log files, with the file write handed off from the
 * calling thread. The instance ToLog overloads format the text and resolve the path through
 * FullFileName. They then call the static ToLog, which adds a record to one queue shared by every
 * Audit instance and passes PrintRecords to Tools.AsyncRunActions. PrintRecords drains that queue
 * inside Delegate.DelegateInvoke.Semaphore using the shared lock object. For each record,
 * PrintRecord archives an oversized file, prunes old archives and appends the line with retries.
 * Path and write failures are swallowed, but a bad format string in the params overload still
 * throws to the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace brimeLio.Utilities
{
    public class Audit
    {
        /// <summary>
        /// Each record carries the target path, the archive lifetime in days, the timestamp and the
        /// text. Being static, one queue serves all instances and all paths, and a single drain
        /// dequeues records in the order they were added.
        /// </summary>
        private static readonly ConcurrentQueue<Tuple<string, int, DateTime, string>> _queue = new ConcurrentQueue<Tuple<string, int, DateTime, string>>();
        /// <summary>
        /// The same lock object is passed to Delegate.DelegateInvoke.Semaphore on every drain.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// Used as the log file's base name and, when IncludeFileNameInPath is set, as a subfolder
        /// under Logs.
        /// </summary>
        private readonly string Name;

        /// <summary>
        /// When set, it replaces the whole ApplicationPath/Logs/Name layout; the file is still
        /// named Name.log.
        /// </summary>
        public string FolderPath { get; set; }

        public string ApplicationPath { get; set; }

        public bool UseLogsFolder { get; set; }

        /// <summary>
        /// Archives older than this many days are deleted only when a rotation happens, not on
        /// every write.
        /// </summary>
        public int HistoryLifeTimeInDays { get; set; }

        public bool IncludeFileNameInPath { get; set; }

        public Audit(string applicationPath, string name)
        {
            ApplicationPath = applicationPath;
            Name = name;
            UseLogsFolder = true;
            IncludeFileNameInPath = true;
            HistoryLifeTimeInDays = 7;
        }

        /// <summary>
        /// Builds the path and creates its folder on every call. Example: with ApplicationPath
        /// C:\App, Name svc and the defaults, the result is C:\App\Logs\svc\svc.log. With both
        /// flags false it is C:\App\svc.log, because Path.Combine skips the empty segments.
        /// </summary>
        public string FullFileName()
        {
            string folder;
            if (String.IsNullOrEmpty(FolderPath))
            {
                string applicationFolder = UseLogsFolder ? "Logs" : "";
                string nameFolder = IncludeFileNameInPath ? Name : "";
                folder = Path.Combine(ApplicationPath, applicationFolder, nameFolder);
            }
            else
            {
                folder = FolderPath;
            }

            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return Path.Combine(folder, Name + ".log");
        }

        /// <summary>
        /// string.Format runs outside any try, so a malformed format string or null text throws to
        /// the caller.
        /// </summary>
        public void ToLog(string text, params object[] param)
        {
            ToLog(string.Format(text, param));
        }

        /// <summary>
        /// Text passed here is written as is, braces included; only the params overload formats.
        /// </summary>
        public void ToLog(string text)
        {
            ToLog(DateTime.Now, text);
        }

        /// <summary>
        /// The try covers FullFileName, whose directory creation can throw; a failure there drops
        /// the entry silently.
        /// </summary>
        public void ToLog(DateTime date, string text)
        {
            try
            {
                ToLog(FullFileName(), HistoryLifeTimeInDays, date, text);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The exception is formatted through its ToString, so the line holds the type, message and
        /// stack trace rather than only Message.
        /// </summary>
        public void ToLog(Exception ex)
        {
            ToLog("ERROR: {0}", ex);
        }

        /// <summary>
        /// Can log to any path without an instance. Every call schedules its own drain, so a later
        /// drain may find the queue already emptied and return at once.
        /// </summary>
        public static void ToLog(string filePath, int historyLifeTimeInDays, DateTime date, string text)
        {
            _queue.Enqueue(new Tuple<string, int, DateTime, string>(filePath, historyLifeTimeInDays, date, text));
            Tools.AsyncRunActions(false, PrintRecords);
        }

        private static void PrintRecords()
        {
            Delegate.DelegateInvoke.Semaphore(_locker, () =>
            {
                while (true)
                {
                    Tuple<string, int, DateTime, string> record = null;

                    // An empty queue ends this drain; a record added after this check is picked up
                    // by the drain its own ToLog call scheduled.
                    if (!_queue.TryDequeue(out record))
                    {
                        break;
                    }

                    PrintRecord(record);
                }
            }, 1);
        }

        private static void PrintRecord(Tuple<string, int, DateTime, string> record)
        {
            try
            {
                var filePath = record.Item1;
                var historyLifeTimeInDays = record.Item2;
                var date = record.Item3;
                var text = record.Item4;
                var file = new FileInfo(filePath);
                var folder = new DirectoryInfo(file.DirectoryName);
                if (!folder.Exists)
                {
                    folder.Create();
                }
                // Integer division: Length/1024 gives whole kilobytes, and /4 > 256 needs at least
                // 1028 of them. Rotation therefore starts at 1,052,672 bytes, checked before the
                // new line is added.
                if (file.Exists && file.Length / 1024 / 4 > 256)
                {
                    // Copy then delete leaves the next append to start a fresh file; the archive
                    // name is the current time as yyyyMMdd.HHmmss, an underscore and the file
                    // name.
                    file.CopyTo(Path.Combine(file.DirectoryName, DateTime.Now.ToString("yyyyMMdd.HHmmss") + "_" + file.Name));
                    file.Delete();
                    FileInfo[] oldFileList = file.Directory.GetFiles();
                    foreach (FileInfo oldFile in oldFileList.Where(P =>
                                                           {
                                                               // Only names ending in an underscore plus this
                                                               // file's name count as its archives. With a lifetime
                                                               // of 7, an archive created 8 calendar days ago is
                                                               // deleted and one created 7 days ago is kept.
                                                               if (P.Name.EndsWith("_" + file.Name))
                                                               {
                                                                   return (DateTime.Today.Subtract(P.CreationTime.Date).TotalDays > historyLifeTimeInDays);
                                                               }
                                                               return false;
                                                           }))
                    {
                        try
                        {
                            // A failed delete skips just that archive; the rest and the write
                            // still go ahead.
                            oldFile.Delete();
                        }
                        catch
                        {
                        }
                    }
                }

                Func<Exception> tryFunc = () =>
                {
                    try
                    {
                        // FileShare.None gives this write exclusive access; if another writer
                        // holds the file, the open throws and tryFunc returns that exception.
                        using (var fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.None))
                        {
                            using (var tw = new StreamWriter(fs))
                            {
                                StringBuilder toLog = new StringBuilder();
                                // Uses the record's date, not the write time; the month
                                // abbreviation follows the current culture, and a tab separates
                                // date from text.
                                toLog.Append(date.ToString("dd-MMM-yyyy HH:mm:ss"));
                                toLog.Append("\t");
                                toLog.Append(text);
                                tw.WriteLine(toLog.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        return e;
                    }

                    return null;
                };
                // Up to 10 attempts 100 ms apart, about one second in all; after the tenth failure
                // the record is dropped silently.
                var tryCount = 10;
                while (tryCount > 0)
                {
                    if (tryFunc() != null)
                    {
                        System.Threading.Thread.Sleep(100);
                        tryCount--;
                    }
                    else
                    {
                        tryCount = 0;
                    }
                }
            }
            catch
            {
            }
        }

    }
}

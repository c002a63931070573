/*
 * Takes a snapshot of a process: module version details, start time, total CPU time and private
 * working-set memory. Memory is read only for process IDs found in a static map from ID to
 * performance-counter instance name. PrepareProcessCounters must fill that map before the
 * constructor runs. Each value is read inside SafeInvoke, so any one that throws keeps its
 * default, and the rest are still read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using brimeLio.Utilities.Formaters;

namespace brimeLio.Utilities
{
    public class ProcessInfo
    {
        #region Attributes

        /// <summary>
        /// Static and shared by every ProcessInfo. It maps a process ID to its "Process" counter
        /// instance name and is rebuilt only by PrepareProcessCounters.
        /// </summary>
        static readonly Dictionary<int, string> processPerformanceCouterInstance = new Dictionary<int, string>();

        public string FileName { get; private set; }

        public string CompanyName { get; private set; }
        
        public string InternalName { get; private set; }
        
        public string Version { get; private set; }
        
        public string StartTime { get; private set; }

        /// <summary>
        /// Holds the TimeSpan text of total processor time used so far, not a percentage.
        /// </summary>
        public string CPUsage { get; private set; }

        /// <summary>
        /// Stays 0 when the process ID is missing from the counter map or the counter read fails.
        /// </summary>
        public float MEMUsage { get; private set; }
        
        #endregion

        #region Construct

        public ProcessInfo(Process process)
        {
            SafeInvoke(() => InternalName = process.MainModule.FileVersionInfo.InternalName);
            SafeInvoke(() => CompanyName = process.MainModule.FileVersionInfo.CompanyName);
            SafeInvoke(() => FileName = process.MainModule.FileVersionInfo.FileName);
            SafeInvoke(() => Version = process.MainModule.FileVersionInfo.ProductVersion);
            SafeInvoke(() => StartTime = DateTimeToText.FormatDDMMMYYYYHHMMSS(process.StartTime));
            SafeInvoke(() => CPUsage = process.TotalProcessorTime.ToString());
            SafeInvoke(() =>
                           {
                               if (processPerformanceCouterInstance.ContainsKey(process.Id))
                               {
                                   using (PerformanceCounter pc = new PerformanceCounter("Process", "Working Set - Private", processPerformanceCouterInstance[process.Id]))
                                   {
                                       // The counter reports bytes, so dividing by 1024 gives KiB.
                                       // For example, 20,971,520 bytes becomes 20480.
                                       MEMUsage = pc.NextValue() / 1024;
                                   }
                               }
                           });
        }

        public static void PrepareProcessCounters()
        {
            // Cleared first so that instances of processes that have exited do not keep stale IDs.
            processPerformanceCouterInstance.Clear();
            PerformanceCounterCategory pcc = new PerformanceCounterCategory("Process");
            string[] instances = pcc.GetInstanceNames();
            foreach (string instance in instances)
            {
                // The read-only "ID Process" counter's raw value is the process ID for this
                // instance name.
                using (PerformanceCounter pc = new PerformanceCounter("Process", "ID Process", instance, true))
                {
                    // When several instances report the same ID, only the first one listed is
                    // kept.
                    if(!processPerformanceCouterInstance.ContainsKey((int) pc.RawValue))
                        processPerformanceCouterInstance.Add((int) pc.RawValue, instance);
                }
            }
        }

        /// <summary>
        /// Swallows every exception, so callers can't tell a failed read from an empty value.
        /// </summary>
        private static void SafeInvoke(Action callback)
        {
            try
            {
                callback.Invoke();
            }
            catch { }
        }
        
        #endregion
    }
}

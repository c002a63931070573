using System;
using System.Linq;
using DevExpress.XtraScheduler;


namespace brimeLio.Utilities.Recurrence
{
    /// <summary>
    /// ToXml and FromXml round-trip the DevExpress RecurrenceInfo held in RecurrenceInfo.
    /// </summary>
    public interface IRecurrence
    {
        RecurrenceInfo RecurrenceInfo { get; set; }


        /// <summary>
        /// Setup current RecurrenceInfo from the XML
        /// </summary>
        void FromXml(string xmlSchema);

        /// <summary>
        /// Stores the current RecurrenceInfo to XML
        /// </summary>
        string ToXml();

        DateTime NextOccurence();


        /// <summary>
        /// dateStart may be null.
        /// </summary>
        DateTime NextOccurence(DateTime dateReference, DateTime? dateStart);
    }
}

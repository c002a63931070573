/*
 * Wraps a DevExpress RecurrenceInfo: it loads and saves the schedule as XML and computes the next
 * occurrence with an OccurrenceCalculator built from it. The static RecurenceInfo turns text into
 * XML, reads the integer "type" attribute, and picks DateListRecurrence for the nested DateList
 * value and BaseRecurrence for any other value. It then loads that object from the child
 * RecurrenceInfo element. Text that gives no XML yields a default minutely schedule with no end
 * date.
 */
using System;
using DevExpress.XtraScheduler;
using brimeLio.Utilities.Extensions;

namespace brimeLio.Utilities.Recurrence
{
    public class BaseRecurrence : IRecurrence
    {
        #region Constant
        private const string ATTR_TYPE = "type";
        private const string NODE_RECURENCEINFO = "RecurrenceInfo";
        #endregion

        private RecurrenceInfo recurrenceInfo;
        #region Constructor

        public BaseRecurrence()
        {
            recurrenceInfo = new RecurrenceInfo();
        }

        #endregion
        public void FromXml(string xmlSchema)
        {
            recurrenceInfo.FromXml(xmlSchema);
        }

        public string ToXml()
        {
           return recurrenceInfo.ToXml();
        }

        public DateTime NextOccurence()
        {
			// Uses the current time and keeps whatever Start the schedule already has.
			return NextOccurence(DateTime.Now, null);
        }

		public DateTime NextOccurence(DateTime dateReference, DateTime? dateStart)
        {
           //****Before Execute****//
		    DateTime result;
		   
			// Searching from the start of the reference day lets an occurrence on the reference day
			// itself count; e.g. reference 10 May 09:00 starts the search just before 10 May 00:00.
			// A minutely or hourly schedule is searched from the reference itself.
			if (recurrenceInfo.Type != DevExpress.XtraScheduler.RecurrenceType.Minutely && recurrenceInfo.Type != DevExpress.XtraScheduler.RecurrenceType.Hourly)
				dateReference = dateReference.Date.AddTicks(-1);
            
			if(dateStart.HasValue)
			{
				// Writes into the stored schedule, so the new Start also applies to every later
				// call.
				recurrenceInfo.Start = dateStart.Value;
			}	

            //****Execute****//
            using (var appointment = new Appointment(AppointmentType.Occurrence))
            {
                // A new calculator is built on each call, so changes to recurrenceInfo take effect
                // at once.
                var calc = OccurrenceCalculator.CreateInstance(recurrenceInfo);
                result = calc.FindNextOccurrenceTimeAfter(dateReference, appointment);
            }
            //****AfterExecute****//
            return result;
        }

        #region Properties

        public RecurrenceInfo RecurrenceInfo
        {
            get { return recurrenceInfo; }
            set { recurrenceInfo = value; }
        }

        #endregion
        #region COnvert

        public static IRecurrence RecurenceInfo(string text)
        {

            var recurrenceXml = text.ToXml();

            if (recurrenceXml == null)
            {
                return DefaultRecurence();
            }

            IRecurrence result = null;

            // The attribute is cast to the nested RecurrenceType, whose values run from 0 by
            // position: Daily is 0 and DateList is 6. A missing attribute raises
            // NullReferenceException, and non-numeric text raises FormatException.
            switch ((RecurrenceType) int.Parse(recurrenceXml.Attribute(ATTR_TYPE).Value))
            {
                case RecurrenceType.DateList:
                    result = new DateListRecurrence();
                    break;

                default :
                    result = new BaseRecurrence();
                    break;
            }

            // A missing RecurrenceInfo child element raises NullReferenceException here.
            result.FromXml(recurrenceXml.Element(NODE_RECURENCEINFO).ToString());

            return result;
        }

        private static IRecurrence DefaultRecurence()
        {
            return new BaseRecurrence
            {
                RecurrenceInfo =
                {
                    AllDay = true,
                    Type = DevExpress.XtraScheduler.RecurrenceType.Minutely,
                    Range = DevExpress.XtraScheduler.RecurrenceRange.NoEndDate,
                    OccurrenceCount = 1,
                    Start = DateTime.Now,
                    End = DateTime.Now
                }
            };
        }

        #endregion

        /// <summary>
        /// Its numbering gives the meaning of the integer "type" attribute read in RecurenceInfo.
        /// </summary>
        public enum RecurrenceType
        {
            Daily,
            Weekly,
            Monthly,
            Yearly,
            Minutely,
            Hourly,
            DateList
        }
    }
}

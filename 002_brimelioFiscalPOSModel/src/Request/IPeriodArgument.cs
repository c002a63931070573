using System;

namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Either the Z pair or the Date pair describes the period. Members left unused stay null.
    /// </summary>
    public interface IPeriodArgument
    {
        /// <summary>
        /// Raport Z - Pana la
        /// </summary>
        int? EndZ { get; set; }

        /// <summary>
        /// Raport Z - De la
        /// </summary>
        int? StartZ { get; set; }

        /// <summary>
        /// Inceputul intervalului (format interogare: data si ora de inceput)
        /// </summary>
        DateTime? StartDate { get; set; }

        /// <summary>
        /// Sfarsitul intervalului (format interogare: data si ora de sfarsit)
        /// </summary>
        DateTime? EndDate { get; set; }
    }
}

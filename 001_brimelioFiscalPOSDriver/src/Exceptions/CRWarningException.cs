using System;
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.Driver.Exceptions
{
    /// <summary>
    /// Ends the running command with these warnings as its response's Warnings.
    /// </summary>
    public class CRWarningException : Exception
    {
        public ResponseCode[] Warnings { get; private set; }

        public CRWarningException(ResponseCode[] warnings)
        {
            Warnings = warnings;
        }
    }
}

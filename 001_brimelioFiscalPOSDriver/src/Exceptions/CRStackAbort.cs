using System;

namespace brimelio.FiscalPOS.Driver.Exceptions
{
    /// <summary>
    /// Ends the running command quietly: the errors it needs are already in ActiveResponse.
    /// </summary>
    public class CRStackAbort : Exception
    {
    }
}

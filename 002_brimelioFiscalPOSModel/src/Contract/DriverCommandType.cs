#region Using Directives
using System.Runtime.Serialization; // DataContract
#endregion

namespace brimelio.FiscalPOS.Model.Contract
{
    /// <summary>
    /// The comment on each member names the request arguments carried in the string arg of
    /// CommandExec, and the response expected. Members are serialized by name, so renaming one
    /// breaks existing clients.
    /// </summary>
    [DataContract]
    public enum DriverCommandType
    {
        #region Generic

        /// <summary>
        /// System configuration command.
        /// Request: SysConfig, SysConfigType
        /// Response: Specific to request.
        /// </summary>
        [EnumMember]
        SystemConfig,

        /// <summary>
        /// Non-fiscal receipt command.
        /// Request: NonFiscalReceipt, NonFiscalReceiptProcessType
        /// Response: Null.
        /// </summary>
        [EnumMember]
        NonFiscalReceipt,

        /// <summary>
        /// Current business day report.
        /// Request: CurrentBusinessDayReport, ClosureType
        /// Response: Null
        /// </summary>
        [EnumMember]
        CurrentBusinessDayReport,

        /// <summary>
        /// Configure customer displa 
        /// Request: CustomerDisplay, CustomerDisplayProcessType
        /// Response: Null
        /// </summary>
        [EnumMember]
        CustomerDisplay,

        /// <summary>
        /// Fiscalisation process command.
        /// Request: Fiscalization, FiscalizationArgType [,Dictionary<Letter,Department>]
        /// Response: FiscalMemory, 
        /// </summary>
        [EnumMember]
        Fiscalization,

        /// <summary>
        /// Cash in / cash out command.
        /// </summary>
        [EnumMember]
        CashInCashOut,

        /// <summary>
        /// Zero Report Request type. Fiscal memory / On machine
        /// Request: FiscalMemoryReport Request type [,Dictionary<Letter,Department>]
        /// Response: FiscalMemory,
        /// </summary>
        [EnumMember]
        FiscalMemoryReport,

        /// <summary>
        /// Electronic Sjournal Request type / On machine
        /// Request: ElectronicJournalReport Request type
        /// Response: ElectronicJournal
        /// </summary>
        [EnumMember]
        ElectronicJournalReport,

        /// <summary>
        /// ANAF Data file
        /// Request: ANAFData ANAFDataType
        /// Response: SaftData
        /// </summary>
        [EnumMember]
        ANAFData,

        #endregion

        #region Receipts

        /// <summary>
        /// Fiscal receipt command.
        /// Request: FiscalReceipt, FiscalReceiptType (; PaidMode) [; CustomerCIF]
        /// Response: Null.
        /// </summary>
        [EnumMember]
        FiscalReceipt,

        #endregion

        #region Reports

        /// <summary>
        /// PLU Report command.
        /// Request: PLUReport, PLUReportType + Department [DateTime End -> ReportWithErase]?
        /// Response: XNameCategory.
        /// </summary>
        [EnumMember]
        PLUReport,

        /// <summary>
        /// User Report command.
        /// Request: UserReport + List<PLU> + string Note
        /// Response: -.
        /// </summary>
        [EnumMember]
        UserReport
        #endregion
    }
}

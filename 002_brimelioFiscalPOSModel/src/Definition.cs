using System;
using System.Collections.Generic;

namespace brimelio.FiscalPOS.Model
{
    /// <summary>
    /// Constants shared by the service and its clients. Changing a config key breaks reading of
    /// config files that already exist.
    /// </summary>
    public static class Definition
    {
        #region Paths Definitions

        // URL Service Cash Register relative
        public const string CashRegisterServiceRelativeURL = "brimelio/ECRService";

        // URL Service UI Cash Register relative
        public const string CashRegisterUIServiceRelativeURL = "brimelio/ECRUI";

        // Service config file name
        public const string CashRegisterServiceConfigFileName = "brimelio.FiscalPOS.Service.Config.xml"; 

        // Queue request & response folder
        public const string QueueFolder = "Queue";

        // Archive request & response folder
        public const string ArchiveFolder = "Archive";
        #endregion

        #region Configuration file attribute definitions

        /// <summary>
        /// Element names read from the service config file. They must match the XML exactly,
        /// because matching is by string.
        /// </summary>
        public const string ConfigNodeROOT = "ROOT";
        public const string ConfigNodeCR = "CR";

        // Node type
        public const string ConfigNodeType = "Type";

        // Connection
        public const string ConfigNodeConnection = "Connection";
        
        // BaudRate
        public const string ConfigNodeBaudRate = "BaudRate";

        // Port
        public const string ConfigNodePort = "Port";

        //  IPAddress
        public const string ConfigNodeIPAddress = "IPAddress";
        
        // VAT
        public const string ConfigNodeVAT = "VAT";
        /// <summary>
        /// Children of the VAT node: each Data entry pairs a Rate with a register Index.
        /// </summary>
        public const string ConfigNodeData = "Data";
        public const string ConfigNodeRate = "Rate";
        public const string ConfigNodeIndex = "Index";

        // Header
        public const string ConfigNodeHeader = "Header";
        public const string ConfigNodeText = "Text";

        // Footer
        public const string ConfigNodeFooter = "Footer";

        // Formatting type
        public const string ConfigNodeBold = "Bold";
        /// <summary>
        /// Formatting flags read for each Header and Footer Text line.
        /// </summary>
        public const string ConfigNodeItalic = "Italic";
        public const string ConfigNodeDoubleHeight = "DoubleHeight";
        public const string ConfigNodeAlignType = "AlignType";
        public const string ConfigNodeUnderline = "Underline";

        // WCF
        public const string ConfigNodeWCF = "WCF";
        public const string ConfigNodeWCFUI = "WCFUI";

        // Audit
        public const string ConfigNodeAudit = "Audit";
        /// <summary>
        /// The Audit Mode value is expected to name an AuditMode member.
        /// </summary>
        public const string ConfigNodeMode = "Mode";
        #endregion

        #region Syntax Definition

        // Cap superior pret vanzare 9.999.999,99 RON
        public const Double MaximummSalePrice = 9999999.99;

        // Cantitate maxima 99.999,999
        public const Double MaximummQuantity = 99999.999;

        // Valoarea maxima de incasare in numerar 9.999.999,99 RON
        public const Double MaximumSaleAmount = 9999999.99;

        // Valoarea maxima pentru reducerea in valoare 21.474.836,47 RON
        public const Double MaximumDiscountValue = 21474836.47;

        // Procentul maxim de adaos / reducere 100.00%
        public const Double MaximumDiscountPercent = 100.00;
        #endregion

        #region Customer Display

        // Display limits
        public const int CustomerDisplayLineLength = 20;
        #endregion

        #region Current Driver Version

        // DRIVER VERSION
        public const string DriverVersion = "23.02.28.0";

        // APPLICATION VERSION
        public const string ApplicationVersion = "1.1";
        #endregion
    }
}

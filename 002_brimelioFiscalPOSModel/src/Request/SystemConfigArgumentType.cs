namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Values 0 to 45 are explicit. Any member may be renumbered only together with every client
    /// that sends it.
    /// </summary>
    public enum SystemConfigArgumentType
    {
        /// <summary>
        /// Get system information
        /// </summary>
        GetSysInfo = 0,

        /// <summary>
        /// Get header
        /// </summary>
        GetHeader = 1,

        /// <summary>
        /// Set header
        /// </summary>
        SetHeader = 2,

        /// <summary>
        /// Get footer
        /// </summary>
        GetFooter = 3,

        /// <summary>
        /// Set footer
        /// </summary>
        SetFooter = 4,

        /// <summary>
        /// Set date / time
        /// </summary>
        SetCRDateTimeNow = 5,

        /// <summary>
        /// Set VAT rates
        /// </summary>
        SetCRVATRates = 6,

        /// <summary>
        /// Value 7 sits between the device VAT setting and the department calls.
        /// </summary>
        SetEnableQueue = 7,

        /// <summary>
        /// Get departments
        /// </summary>
        GetDepartments = 8,

        /// <summary>
        /// Set department
        /// </summary>
        SetDepartments = 9,

        /// <summary>
        /// Get PLU category
        /// </summary>
        GetPLUCategory = 10,

        /// <summary>
        /// Set PLU category
        /// </summary>
        SetPLUCategory = 11,

        /// <summary>
        /// Get PLU infos
        /// </summary>
        GetPLUInfos = 12,

        /// <summary>
        /// Get PLU
        /// </summary>
        GetPLU = 13,

        /// <summary>
        /// Set PLU
        /// </summary>
        SetPLU = 14,

        /// <summary>
        /// Del PLU
        /// </summary>
        DelPLU = 15,

        /// <summary>
        /// Get unit measure
        /// </summary>
        GetUnitMeasure = 16,

        /// <summary>
        ///  Set unit measure
        /// </summary>
        SetUnitMeasure = 17,

        /// <summary>
        /// Get options
        /// </summary>
        GetOptions = 18,

        /// <summary>
        ///  Set options
        /// </summary>
        SetOptions = 19,

        /// <summary>
        ///  Get payments
        /// </summary>
        GetPayments = 20,

        /// <summary>
        /// Set Payments
        /// </summary>
        SetPayments = 21,

        /// <summary>
        ///  Get communication
        /// </summary>
        GetCommunication = 22,

        /// <summary>
        /// Set communication
        /// </summary>
        SetCommunication = 23,

        /// <summary>
        /// Values 24 to 27 belong to the service password and service date group.
        /// </summary>
        ServiceChangePassword = 24,

        ServiceActivatePassword = 25,

        ServiceGetServiceDate = 26,

        ServiceSetServiceDate = 27,

        /// <summary>
        /// Get ecr Mode
        /// </summary>
        GetECRMode = 28,

        /// <summary>
        /// Set Ecr Mode
        /// </summary>
        SetECRMode = 29,

        /// <summary>
        /// Get currency list
        /// </summary>
        GetCurrency = 30,

        /// <summary>
        /// Set currency list 
        /// </summary>        
        SetCurrency = 31,

        /// <summary>
        /// Get last receipt
        /// </summary>
        GetLastReceiptInfo = 32,

        /// <summary>
        /// Close current receipt
        /// </summary>
        CloseCurrentReceipt = 33,

        /// <summary>
        /// Print diagnostic
        /// </summary>
        PrintFiscalDiagnostic = 34,

        /// <summary>
        /// Values 35 to 38 handle user names and passwords; see the User type.
        /// </summary>
        GetUserName = 35,

        SetUserName = 36,

        GetUserValidPassword = 37,

        SetUserPassword = 38,

        GetNetworkConfig = 39,

        SetNetworkConfig = 40,

        /// <summary>
        /// Value 41 is the only member that restarts the device.
        /// </summary>
        RestartDevice = 41,

        /// <summary>
        /// Values 42 and 43 register and unregister peers.
        /// </summary>
        RegisterPeer = 42,

        UnregisterPeer = 43,

        /// <summary>
        /// Get audit mode
        /// </summary>
        GetAuditMode = 44,

        /// <summary>
        /// Set audit mode
        /// </summary>
        SetAuditMode = 45,

        /// <summary>
        /// From here on, values are implicit and continue from 45: GetProfileInfo = 46 up to
        /// SetNetInterfaceToUse = 52.
        /// </summary>
        GetProfileInfo,

        GetBusinessDayBlockOn,

        /// <summary>
        /// SetSYSVATRates = 48 is a separate value from SetCRVATRates = 6.
        /// </summary>
        SetSYSVATRates,

        SetCertificate,

        SetProfile,
        
        /// <summary>
        /// Add new members after this one, so that values 46 to 52 stay unchanged.
        /// </summary>
        GetNetInterfaceToUse, 

        SetNetInterfaceToUse, 
    }
}

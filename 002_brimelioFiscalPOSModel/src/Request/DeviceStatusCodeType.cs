using System.Runtime.Serialization; // EnumMember
using System.ComponentModel; // Description
namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Device status codes errors type
    /// </summary>
    [DataContract]
    public enum DeviceStatusCodeType
    {
        /// <summary>
        /// Deschis capac imprimanta
        /// </summary>
        [EnumMember]
        [Description("Capac imprimanta deschis")]
        CoverIsOpen,

        /// <summary>
        ///  Eroare mecanism tiparire
        /// </summary>
        [EnumMember]
        [Description("Eroare mecanism tiparire")]
        FailureInPrintingMechanism,

        /// <summary>
        /// Afisaj clientul nu este conectat
        /// </summary>
        [EnumMember]
        [Description("Lipsa afisaj client")]
        NoClientDisplayConnected,

        /// <summary>
        /// Ceasul real nu este sincronizat. Se va initializa data si ora.
        /// Nu sunt permise deschiderile / inchiderile de raport.
        /// </summary>
        [EnumMember]
        [Description("Ceasul real nu este sincronizat")]
        TheRealTimeClockIsNotSynchronized,

        /// <summary>
        /// Comanda cu acest cod nu exista
        /// </summary>
        [EnumMember]
        [Description("Cod comanda invalid")]
        CommandCodeIsInvalid,

        /// <summary>
        /// Eroare de sintaxa in comanda
        /// </summary>
        [EnumMember]
        [Description("Eroare de sintaxa")]
        SyntaxError,

        /// <summary>
        /// Memorie fiscala incompatibila / stricata
        /// </summary>
        [EnumMember]
        [Description("Memorie fiscala lipsa / stricata")]
        FiscalMemoryIsNoFoundOrDamaged,

        /// <summary>
        /// Memorie fiscala plina
        /// </summary>
        [EnumMember]
        [Description("Memorie fiscala plina")]
        FiscalMemoryIsFull,

        /// <summary>
        /// Spatiu ramas in memoria fiscala pentru mai putin de 60 de rapoarte Z
        /// </summary>
        [EnumMember]
        [Description("Spatiu ramas in memoria fiscala, pentru mai putin de 60 de rapoarte")]
        ThereIsSpaceForLessThan60ReportsInFiscalMemory,

        /// <summary>
        /// Exista seria si numar memoriei fiscale
        /// </summary>
        [EnumMember]
        [Description("Seria si numarul memoriei fiscale initializate")]
        SerialNumberAndNumberOfFMAreSet,

        /// <summary>
        /// Exista cod fiscal
        /// </summary>
        [EnumMember]
        [Description("Cod fiscal initializat")]
        TaxNumberIsSet,

        /// <summary>
        /// Eroare scriere/cititre blocul unitatii de memorie MF
        /// </summary>
        [EnumMember]
        [Description("Eroare de accesare date din memoria fiscala")]
        ErrorAccessingDataInTheFM,

        /// <summary>
        /// Dupa ultimul raport Z au trecut mai mult de 24 de ore
        /// </summary>
        [EnumMember]
        [Description("Mai mult de 24 ore trecute de la deschidere Z")]
        MoreThan24HoursAfterDayOpening ,

        /// <summary>
        /// Comanda nu este permisa pentru starea actuala a sistemului. Ex: fiscalizarea nu se poate face in bonul nefiscal
        /// </summary>
        [EnumMember]
        [Description("Comanda nu este permisa")]
        CommandIsNotPermitted,

        /// <summary>
        /// Valorile generate pe timpul executiei comenzii au depasit zona de date rezervata
        /// </summary>
        [EnumMember]
        [Description("Eroare valori mari la ultima executie de comanda")]
        OverflowDuringCommandExecution,

        /// <summary>
        /// Se afiseaza la cerere statusul cotelor TVA
        /// </summary>
        [EnumMember]
        [Description("Cotele TVA configurate minim odata")]
        VATAreSetAtLeastOnce,

        /// <summary>
        /// Dispozitiv fiscalizat
        /// </summary>
        [EnumMember]
        [Description("Dispozitiv fiscalizat")]
        DeviceIsFiscalized,

        /// <summary>
        /// Memoria fiscala a fost formatata la ultima punere sub tensiune
        /// </summary>
        [EnumMember]
        [Description("Memoria fiscala formatata")]
        FMIsFormated,

        /// <summary>
        /// Bonul nefiscal curent este deschis
        /// </summary>
        [EnumMember]
        [Description("Bon nefiscal deschis")]
        NonFiscalReceiptIsOpen,

        /// <summary>
        /// O operatie ce aloca un volum mare de informatie in jurnalul electronic o va depasi pe cea ramasa
        /// </summary>
        [EnumMember]
        [Description("Jurnal electronic aproape plin")]
        EJNearFull,

        /// <summary>
        /// Un bon fiscal este deschis
        /// </summary>
        [EnumMember]
        [Description("Bon fiscal deschis")]
        FiscalReceiptIsOpen,

        // Jurn. electronic nu are suficient spatiu pentru a fi initializat
        [EnumMember]
        [Description("Jurnal electronic plin")]
        EJIsFull,

        // Hartie aproape de sfarsit (ramane rola/role pentru < 15 m)
        [EnumMember]
        [Description("Hartie aproape de sfarsit")]
        PaperNearEnd,

        // Imprimanta fara hartie / rola terminata
        [EnumMember]
        [Description("Fara hartie")]
        EndOfPaper,

        [EnumMember]
        [Description("Sfarsit intrare")]
        InputEnd,

        [EnumMember]
        [Description("Operatie neautorizata")]
        NotAuthorized,

        [EnumMember]
        [Description("Aparat blocat")]
        Blocked,

        [EnumMember]
        [Description("Eroare IDF")]
        IDFError,

        [EnumMember]
        [Description("Eroare DF")]
        DFError,

        [EnumMember]
        [Description("Depasire DF")]
        DFOverflow,

        [EnumMember]
        [Description("DF inchis")]
        DFClosed,

        [EnumMember]
        [Description("Eroare raport lunar")]
        MonthlyReportError,

        [EnumMember]
        [Description("Dispozitiv nefiscalizat")]
        NotFiscalized,

        [EnumMember]
        [Description("Pret gresit")]
        WrongPrice,

        [EnumMember]
        [Description("Total gresit")]
        WrongTotal,

        [EnumMember]
        [Description("Subtotal gresit")]
        WrongSubTotal,

        [EnumMember]
        [Description("Plata gresita")]
        WrongPayment,

        [EnumMember]
        [Description("Data gresita")]
        WrongDate,

        [EnumMember]
        [Description("Memorie fiscala inchisa")]
        FMClosed,

        [EnumMember]
        [Description("Eroare data fabricatie")]
        BuildingDateError,
    }
}

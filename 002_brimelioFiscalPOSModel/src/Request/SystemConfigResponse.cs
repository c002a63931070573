/*
 * Holds the full device and system configuration in one object. It covers departments, PLU
 * categories and items, unit measures, users, device and system VAT categories, and payments. It
 * also holds header and footer texts with change counters, options, communication, network, peer,
 * currency and receipt state. Audit modes, profile, business-day block and ANAF file paths are
 * included too.
 */
using brimelio.FiscalPOS.Model.Model;
using Newtonsoft.Json;
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class SystemConfigResponse {
        public Department[] Departments { get; set; }
        public PLUCategory[] PLUCategories { get; set; }
        public PLUItem[] PLUItems { get; set; }
        public UnitMeasure[] UnitMeasures { get; set; }
        public User[] Users { get; set; }
        public VATCategory[] CRVATCategories { get; set; }
        public VATCategory[] SYSVATCategories { get; set; }
        public Payment[] Payments { get; set; }
        /// <summary>
        /// Seconds the CR clock runs ahead of the system clock; it is nullable, so the value can be
        /// absent.
        /// </summary>
        public Nullable<double> CRDateTimeSecondsAheadSystem { get; set; }
        public string ModelName { get; set; }
        public HeaderFooterText[] HeaderText { get; set; }
        public uint? HeaderChangesCount { get; set; }
        public uint? HeaderMaxChangesCount { get; set; }
        /// <summary>
        /// Newtonsoft skips this member, so it never travels in JSON, unlike the members around it.
        /// </summary>
        [JsonIgnore]
        public uint? MaxHeaderLines { get; set; }
        public HeaderFooterText[] FooterText { get; set; }
        public int? RemainingVATChanges { get; set; }
        public bool QueueEnabled { get; set; }
        public ushort PaperColumnsCount { get; set; }
        public PLUInfos PLUInfos { get; set; }
        public Option Options { get; set; }
        public RS232Communication CommunicationRS232 { get; set; }
        public RJ45Communication CommunicationRJ45 { get; set; }
        public Service Service { get; set; }
        public ECRMode ECRMode { get; set; }
		public Currency Currency { get; set; }
        public ReceiptInfo ReceiptInfo { get; set; }
        public Network Network { get; set; }
        public Peer Peer { get; set; }
		public AuditMode[] AuditMode { get; set; }
		public ProfileInfo ProfileInfo { get; set; }
		public DateTime? BusinessDayBlockOn { get; set; }
		public string AnafCertificatePath { get; set; }
		public string AnafProfilePath { get; set; }
        public uint? NetInterfaceToUse { get; set; }
    }
}

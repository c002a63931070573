/*
 * Service settings held as plain properties; each flag is a nullable bool, so a flag left unset
 * can be told apart from one set to false.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Service {
        public bool? ActivateServicePassword { get; set; }
        public string ServicePassword { get; set; }
        public bool? CloseCurrentEJ { get; set; }
        public bool? FactoryReset { get; set; }
        public string OldServicePassword { get; set; }
        public string NewServicePassword { get; set; }
        public DateTime? ServiceDate { get; set; }
        public string ServiceMessage { get; set; }
    }
}

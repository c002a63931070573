/*
 * Holds the device name and the firmware version, date and time, all as strings.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class DiagnosticInformation {
        public string DeviceName { get; set; }
        public string FirmwareVersion { get; set; }
        public string FirmwareDate { get; set; }
        public string FirmwareTime { get; set; }
    }
}

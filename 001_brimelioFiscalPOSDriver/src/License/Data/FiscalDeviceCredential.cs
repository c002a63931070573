namespace brimelio.FiscalPOS.Driver.License.Data
{
    /// <summary>
    /// What the License Service last said about one fiscal device. License.Core keeps one per serial
    /// number and updates it in place.
    /// </summary>
    public class FiscalDeviceCredential
    {
        public FiscalDeviceRegistrationStateType RegistrationStateType { get; set; }
        public string LastMessage { get; set; }
    }
}

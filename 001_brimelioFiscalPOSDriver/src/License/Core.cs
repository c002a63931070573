using System;
using System.Collections.Concurrent;
using brimelio.FiscalPOS.Driver.License.Data;
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.Driver.License
{
    /// <summary>
    /// Registers the active fiscal device with the License Service and keeps, per serial number,
    /// the credential the service answered.
    /// </summary>
    public class Core
    {
        public static Core Instance { get; } = new Core();

        private readonly ConcurrentDictionary<string, FiscalDeviceCredential> _credentials =
            new ConcurrentDictionary<string, FiscalDeviceCredential>();
        private readonly LicenseServer.LicenseServerClient _server = new LicenseServer.LicenseServerClient();

        /// <summary>
        /// Null while the device was never registered.
        /// </summary>
        public FiscalDeviceCredential FiscalDeviceCredential(string fiscalDeviceSerial)
        {
            FiscalDeviceCredential credential;
            return _credentials.TryGetValue(fiscalDeviceSerial, out credential) ? credential : null;
        }

        /// <summary>
        /// Asks the License Service to register the active device (newRegistration: a device it
        /// has no credential for yet) and stores the answer in the device's credential. A service
        /// that cannot be reached leaves the state Unknown.
        /// </summary>
        public bool TryRegister(bool newRegistration)
        {
            var fiscalModule = Driver.Core.Instance.FiscalModule;
            string serial = fiscalModule == null ? null : fiscalModule.ActiveFiscalDeviceNumber;
            if (string.IsNullOrEmpty(serial))
            {
                return false;
            }

            FiscalDeviceCredential credential = _credentials.GetOrAdd(serial, key => new FiscalDeviceCredential());
            try
            {
                LicenseServer.LicenseServerReply reply = _server.Register(serial, newRegistration);
                credential.RegistrationStateType = reply.Registered
                    ? FiscalDeviceRegistrationStateType.Registered
                    : FiscalDeviceRegistrationStateType.Unregistered;
                credential.LastMessage = reply.Message;
            }
            catch (Exception ex)
            {
                credential.RegistrationStateType = FiscalDeviceRegistrationStateType.Unknown;
                credential.LastMessage = ex.Message;
                Driver.Core.Instance.ToLog(AuditMode.Error, "License Service: {0}", ex.Message);
            }

            return credential.RegistrationStateType == FiscalDeviceRegistrationStateType.Registered;
        }
    }
}

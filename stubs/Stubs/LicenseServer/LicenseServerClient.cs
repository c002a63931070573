// Stand-in for the vendor's License Service, which registers fiscal devices sold by the vendor.
// The service cannot be had, so this stand-in refuses every registration.
namespace LicenseServer
{
    public class LicenseServerReply
    {
        public bool Registered { get; set; }
        public string Message { get; set; }
    }

    public class LicenseServerClient
    {
        public LicenseServerReply Register(string fiscalDeviceSerial, bool newRegistration)
        {
            return new LicenseServerReply
            {
                Registered = false,
                Message = string.Format("Seria de aparat fiscal {0} nu este inregistrata la serviciul de licente", fiscalDeviceSerial)
            };
        }
    }
}

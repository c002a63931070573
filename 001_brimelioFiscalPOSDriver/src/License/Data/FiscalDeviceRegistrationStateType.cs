namespace brimelio.FiscalPOS.Driver.License.Data
{
    /// <summary>
    /// Describes if the POS is registered with License Service
    /// Unknown: POS is not connected to License Service
    /// Registered: POS is registered with License Service
    /// Unregistered: POS is unregistered with License Service. This is case when customer
    /// didn't buy the POS from the vendor
    /// </summary>
  public enum FiscalDeviceRegistrationStateType:short
    {
      /// <summary>
      /// Backed by short and Unknown is zero, so an unset value reads as not connected rather than
      /// as unregistered.
      /// </summary>
      Unknown = 0,
      Registered = 1,
      Unregistered = 2
    }
}

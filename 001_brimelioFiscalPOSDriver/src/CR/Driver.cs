namespace brimelio.FiscalPOS.Driver.CR
{
    /// <summary>
    /// The device link of a fiscal module: the module connects, loads and unloads its device
    /// through it.
    /// </summary>
    public abstract class Driver
    {
        protected Driver(FiscalModule fiscalModule)
        {
        }

        public abstract void Connect();

        public abstract void Disconnect(bool forceDisconnect);

        public abstract void OnLoad();

        public abstract void OnUnload();

        public abstract bool IsConnected { get; }
    }
}

using System;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Views;

namespace brimelio.FiscalPOS.UI
{
    /// <summary>
    /// Starts the tray program: the main window is created (it starts the local service and registers
    /// with the driver service) and runs until the tray's Exit.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set by BaseView as soon as the main window exists, before its constructor calls the service.
        /// </summary>
        public static MainView MainPage { get; set; }

        /// <summary>
        /// The dialog on top while one is open (null otherwise); XMessage owns its boxes to it.
        /// </summary>
        public static Form ActiveView { get; set; }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new MainView());
        }
    }
}

/*
 * Reads and writes the UI's XML settings file in the application folder and exposes its values as
 * lazily loaded static properties. The ports, folder path and excluded device list call
 * GetSettings when their field is still unset, and GetSettings fills all the loaded fields in one
 * pass. The host getters only fall back to "localhost". SetSettings reloads the file and writes
 * back only the customer display lines and the folder path. Both methods catch any error and
 * report it through Static.ShowErrorMessage, keeping whatever fields were assigned before the
 * failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace brimelio.FiscalPOS.UI.Helpers
{
    public static class Settings
    {
        private const string settingsFileName = "brimelio.FiscalPOS.UI.Config.xml";
        private static int localCommunicationPort;
        private static string localCommunicationHost;
        private static int serviceCommunicationPort;
        private static string serviceCommunicationHost;
        private static string folderDefaultPath;
        private static HashSet<string> excludedFiscalDevices;

        public static int LocalCommunicationPort
        {
            get
            {
                // Zero doubles as "not loaded", so a missing, unparsable or zero port makes every
                // read reload the file and report the error again.
                if(localCommunicationPort == default(int))
                {
                    GetSettings(); 
                }
                return localCommunicationPort;
            }
        }
        public static string LocalCommunicationHost
        {
            get
            {
                // GetSettings reads no host attribute. An empty or null field gets "localhost",
                // which is stored so later reads skip the check.
                if(string.IsNullOrEmpty(localCommunicationHost))
                {
                    localCommunicationHost = "localhost";
                }
                return localCommunicationHost;
            }
        }

        public static int ServiceCommunicationPort
        {
            get
            {
                if(serviceCommunicationPort == default(int))
                {
                    GetSettings();
                }
                return serviceCommunicationPort;
            }
        }

        public static string ServiceCommunicationHost
        {
            get
            {
                if(string.IsNullOrEmpty(serviceCommunicationHost))
                {
                    serviceCommunicationHost = "localhost";
                }
                return serviceCommunicationHost;
            }
        }

        public static string CustomerDisplayBeginTransactionLine1 { get; set; }
        public static string CustomerDisplayBeginTransactionLine2 { get; set; }
        public static string CustomerDisplayEndTransactionLine1 { get; set; }
        public static string CustomerDisplayEndTransactionLine2 { get; set; }

        public static string FolderDefaultPath
        {
            get
            {
                if(string.IsNullOrEmpty(folderDefaultPath))
                {
                    GetSettings();
                }
                // This second check covers an empty VALUE attribute or a load that failed before
                // the path was read. The default "C:\" is stored and written straight back to the
                // file.
                if(string.IsNullOrEmpty(folderDefaultPath))
                {
                    folderDefaultPath = "C:\\";
                    SetSettings();
                }
                return folderDefaultPath;
            }
            set
            {
                folderDefaultPath = value;
                // Every assignment saves the file, including the one inside GetSettings, so
                // loading the file also rewrites it.
                SetSettings();
            }
        }
        public static HashSet<string> ExcludedFiscalDevices
        {
            get
            {
                if(excludedFiscalDevices == null)
                {
                    GetSettings();
                }

                // Stays null if loading failed before the device list was read.
                return excludedFiscalDevices;
            }
            private set
            {

            }
        }

        private static void GetSettings()
        {
            try
            {
                // Each Element(...).Attribute(...) chain throws if a node is missing. Fields
                // assigned before that point keep their new values, and later fields keep their
                // old ones.
                XElement configFile = XElement.Load(System.IO.Path.Combine(Static.ApplicationPath,settingsFileName));
                localCommunicationPort = int.Parse(configFile.Element("COMMUNICATION").Attribute("LOCALPORT").Value);
                serviceCommunicationPort = int.Parse(configFile.Element("COMMUNICATION").Attribute("SERVICEPORT").Value);
                CustomerDisplayBeginTransactionLine1 = configFile.Element("CUSTOMERDISPLAY").Element("BEGINTRANSACTION").Attribute("LINE1").Value;
                CustomerDisplayBeginTransactionLine2 = configFile.Element("CUSTOMERDISPLAY").Element("BEGINTRANSACTION").Attribute("LINE2").Value;
                CustomerDisplayEndTransactionLine1 = configFile.Element("CUSTOMERDISPLAY").Element("ENDTRANSACTION").Attribute("LINE1").Value;
                CustomerDisplayEndTransactionLine2 = configFile.Element("CUSTOMERDISPLAY").Element("ENDTRANSACTION").Attribute("LINE2").Value;
                // This goes through the property setter, so SetSettings runs here, after the
                // display lines are loaded and before the excluded devices are.
                FolderDefaultPath = configFile.Element("FOLDERDEFAULTPATH").Attribute("VALUE").Value;
                // A missing EXCLUDEDFISCALDEVICES section gives an empty set, and repeated NAME
                // values collapse into one entry.
                excludedFiscalDevices = new HashSet<string>(configFile.Elements("EXCLUDEDFISCALDEVICES").Elements("ITEM").Select(x => x.Attribute("NAME").Value));
            }
            catch(Exception ex)
            {
                Static.ShowErrorMessage(ex);
            }
        }
        public static void SetSettings()
        {
            try
            {
                XElement configFile = XElement.Load(System.IO.Path.Combine(Static.ApplicationPath,settingsFileName));
                // XAttribute rejects a null Value, so the four display lines must be loaded or set
                // first. Otherwise the catch reports the error and nothing is saved.
                configFile.Element("CUSTOMERDISPLAY").Element("BEGINTRANSACTION").Attribute("LINE1").Value = CustomerDisplayBeginTransactionLine1;
                configFile.Element("CUSTOMERDISPLAY").Element("BEGINTRANSACTION").Attribute("LINE2").Value = CustomerDisplayBeginTransactionLine2;
                configFile.Element("CUSTOMERDISPLAY").Element("ENDTRANSACTION").Attribute("LINE1").Value = CustomerDisplayEndTransactionLine1;
                configFile.Element("CUSTOMERDISPLAY").Element("ENDTRANSACTION").Attribute("LINE2").Value = CustomerDisplayEndTransactionLine2;
                configFile.Element("FOLDERDEFAULTPATH").Attribute("VALUE").Value = folderDefaultPath;
                configFile.Save(System.IO.Path.Combine(Static.ApplicationPath,settingsFileName));
            }
            catch(Exception ex)
            {
                Static.ShowErrorMessage(ex);
            }
        }
    }
}

/*
 * Holds the driver settings: WCF port, audit modes, cash register type, connection parameters and
 * VAT categories. The constructor sets defaults (Datecs, RS232 on port 1 at 115200 baud, WCF port
 * 5005). Load overwrites them from the XML file, and Save writes the current values back in the
 * same layout. Both methods log failures through Core.Instance instead of throwing, so a caller
 * cannot tell from the call whether it worked. AuditMode is static and shared by every Config
 * instance.
 */
using System;
using System.Linq;
using System.Text;
using brimeLio.Utilities;
using System.Xml.Linq;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.Driver.Common
{
    public class Config
    {
        /// <summary>
        /// Defaults to Error and Information until Load parses an Audit Mode attribute.
        /// </summary>
        public static AuditMode[] AuditMode = { Model.Request.AuditMode.Error, Model.Request.AuditMode.Information };
        private string _configFileName;
        //
        public int WCFPort { get; set; }

        /// <summary>
        /// Set only by the constructor and by Load.
        /// </summary>
        public DataType.CRType CRType { get; private set; }
        public VATCategory[] VATCategories { get; internal set; }
        public Communication Communication { get; internal set; }
        //
        public Config(string configFileName)
        {
            _configFileName = configFileName;
            //
            CRType = DataType.CRType.Datecs;
            Communication = new RS232Communication
            {
                Port = 1,
                BaudRate = 115200
            };
            WCFPort = 5005;
        }
        public void Load()
        {
            try
            {
                //Configuration XML
                /*
                <?xml version="1.0" encoding="utf-8" ?>
                <ROOT>
                    <WCF Port = "5004" />
                    <Audit Mode = "Information,Error" />
                    <CR Type="0">
                        <Connection Type="0" Port="4" BaudRate="115200" />
                        <VAT>
                            <Data Index="1" Rate = "0" />
                            <Data Index="2" Rate = "7" />
                            <Data Index="3" Rate = "11" />
                            <Data Index="4" Rate = "17" />
                            <Data Index="5" Rate = "21" />
                        </VAT>
                    </CR>
                </ROOT>
                 */
                //
                var document = XElement.Load(_configFileName);
                // Optional; a missing WCF Port keeps the default.
                var wcfPort = document.GetAttributeValue<int>("Port", false, "WCF");
                // Zero or a negative value also keeps the current port.
                if (wcfPort > 0)
                {
                    WCFPort = wcfPort;
                }
                var auditModeText = document.GetAttributeValue<string>("Mode", false, "Audit");
                if (!string.IsNullOrEmpty(auditModeText))
                {
                    try
                    {
                        // If Tools.Convert throws for any entry, the whole list is discarded, the
                        // previous AuditMode stays and the text is logged.
                        AuditMode = auditModeText.Split(',').Select(P => brimeLio.Utilities.Tools.Convert<AuditMode>(P)).ToArray();
                    }
                    catch (Exception ex)
                    {
                        Core.Instance.ToLog(Model.Request.AuditMode.Error, $"Cannot parse AuditMode: {auditModeText}; exception: {ex.Message}");
                    }
                }
                // From here on, required values throw ManagedException when they are absent or
                // empty. Properties already assigned keep their new values, later ones keep their
                // old ones, and the catch below logs the failure.
                CRType = document.GetAttributeValue<DataType.CRType>("Type", true, "CR");
                //
                var connectionType = document.GetAttributeValue<ECRCommunicationType>("Type", true, "CR", "Connection");
                // Only RS232 and RJ45 are handled; any other type leaves Communication unchanged.
                switch (connectionType)
                {
                    case ECRCommunicationType.RS232:
                        Communication = new RS232Communication
                        {
                            Port = document.GetAttributeValue<int>("Port", true, "CR", "Connection"),
                            BaudRate = document.GetAttributeValue<int>("BaudRate", true, "CR", "Connection")
                        };
                        break;
                    case ECRCommunicationType.RJ45:
                        Communication = new RJ45Communication
                        {
                            Port = document.GetAttributeValue<int>("Port", true, "CR", "Connection"),
                            IPAddress = document.GetAttributeValue<string>("IPAddress", true, "CR", "Connection")
                        };
                        break;
                }
                //
                var taxes = document.GetElement("CR", "VAT");
                // Every child of CR/VAT becomes a category. GetElement skips the empty path "", so
                // Index and Rate are read from that child itself, and the result is sorted by
                // Index.
                VATCategories = taxes.Elements().Select(v => new VATCategory
                {
                    Index = v.GetAttributeValue<ushort>("Index", true, ""),
                    Rate = v.GetAttributeValue<decimal>("Rate", true, "")
                }).OrderBy(P => P.Index).ToArray();
            }
            catch (brimeLio.Utilities.Exceptions.ManagedException ex)
            {
                // Missing paths and missing required attributes arrive here as ManagedException
                // and are logged at Information level. Other failures, such as a file that cannot
                // be read, are logged as errors.
                Core.Instance.ToLog(Model.Request.AuditMode.Information, $"Config file: {ex.Message}");
            }
            catch (Exception ex)
            {
                Core.Instance.ToLog(Model.Request.AuditMode.Error, "Config load exception: {0}", ex.ToString());
            }
        }
        public void Save(bool reloadData = false)
        {
            try
            {
                //Configuration XML
                /*
                <?xml version="1.0" encoding="utf-8" ?>
                <ROOT>
                    <WCF Port = "5004" />
                    <Audit Mode = "Information,Error" />
                    <CR Type="0">
                        <Connection Type="0" Port="4" BaudRate="115200" />
                        <VAT>
                            <Data Index="1" Rate = "0" />
                            <Data Index="2" Rate = "7" />
                            <Data Index="3" Rate = "11" />
                            <Data Index="4" Rate = "17" />
                            <Data Index="5" Rate = "21" />
                        </VAT>
                    </CR>
                </ROOT>
                 */
                //
                var connectionNode = new XElement("Connection",
                    new XAttribute("Type", (int)Communication.CommunicationType),
                    new XAttribute("Port", Communication.Port)
                );

                // Any type other than RS232 is cast to RJ45Communication, so these two classes
                // must be the only communication kinds.
                if (Communication.CommunicationType == ECRCommunicationType.RS232)
                {
                    var rs232 = (RS232Communication)Communication;
                    connectionNode.Add(new XAttribute("BaudRate", rs232.BaudRate));
                }
                else
                {
                    var rj45 = (RJ45Communication)Communication;
                    connectionNode.Add(new XAttribute("IPAddress", rj45.IPAddress));
                }
                //
                var vatNode = new XElement("VAT");
                // With no categories, an empty VAT element is written.
                if (VATCategories != null)
                {
                    vatNode.Add(VATCategories.Select(P => new XElement("Data", new XAttribute("Index", P.Index), new XAttribute("Rate", P.Rate))).ToArray());
                }
                //
                var document = new XElement("ROOT",
                    new XElement("WCF", new XAttribute("Port", WCFPort)),
                    new XElement("Audit", new XAttribute("Mode", brimeLio.Utilities.Formaters.Text.JoinStringWithComma(AuditMode.Select(P => P.ToString()).ToArray()))),
                    new XElement("CR",
                        new XAttribute("Type", (int)CRType),
                        connectionNode,
                        vatNode
                    )
                );
                //
                if (!reloadData)
                {
                    // Unless reloadData is true, Core's config watch is switched off for the write
                    // and switched back on in the finally, even when the write fails.
                    Core.Instance.ConfigWatchEnabled(false);
                }
                try
                {
                    // Replaces the file with only the values held here; nothing else from the old
                    // file is kept.
                    document.Save(_configFileName);
                }
                finally
                {
                    if (!reloadData)
                    {
                        Core.Instance.ConfigWatchEnabled(true);
                    }
                }
            }
            catch (brimeLio.Utilities.Exceptions.ManagedException ex)
            {
                Core.Instance.ToLog(Model.Request.AuditMode.Information, "Config file: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                Core.Instance.ToLog(Model.Request.AuditMode.Error, "Config save exception: {0}", ex.ToString());
            }
        }
    }
}

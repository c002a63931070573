/*
 * Describes how the device connects. The base class reports RS232 unless a subclass overrides it.
 * The RS232 and RJ45 subclasses each return their own fixed type and add serial or network
 * settings.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Communication {
        public bool IsActive { get; set; }
        /// <summary>
        /// The property is virtual so each subclass fixes its own type; a plain base instance
        /// reports RS232.
        /// </summary>
        public virtual ECRCommunicationType CommunicationType {
            get { return ECRCommunicationType.RS232; }
        }
        public int Port { get; set; }
    }

    public class RS232Communication: Communication {
        public override ECRCommunicationType CommunicationType {
            get {
                return ECRCommunicationType.RS232;
            }
        }

        public int BaudRate { get; set; }
        public String[] Ports { get; set; }
    }

    public class RJ45Communication: Communication {
        public string IPAddress { get; set; }
        public override ECRCommunicationType CommunicationType {
            get {
                return ECRCommunicationType.RJ45;
            }
        }
    }
}

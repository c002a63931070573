/*
 * Holds the network settings: LAN IP, mask, gateway, port, two DNS servers, MAC and a DHCP flag,
 * plus two sets of modem APN, user and password.
 */
namespace brimelio.FiscalPOS.Model.Model {
    public class Network {
        public string LANIP { get; set; }
        public string LANMask { get; set; }
        public string LANGateway { get; set; }
        public int LANPort { get; set; }
        public string LANDNS1 { get; set; }
        public string LANDNS2 { get; set; }
        public string LANMAC { get; set; }
        public bool LANDHCP { get; set; }
        public string ModemAPN1 { get; set; }
        public string ModemAPN2 { get; set; }
        public string ModemUser1 { get; set; }
        public string ModemUser2 { get; set; }
        public string ModemPassword1 { get; set; }
        public string ModemPassword2 { get; set; }
    }
}

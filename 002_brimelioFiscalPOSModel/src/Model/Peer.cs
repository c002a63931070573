/*
 * Holds the network address, port and service address of a peer.
 */
namespace brimelio.FiscalPOS.Model.Model {
    public class Peer {
        public string NetAddress { get; set; }
        public int Port { get; set; }
        public string ServiceAddress { get; set; }
    }
}

using static Zenbeto.HappyHome20.Utils.KNXUtils;

namespace Zenbeto.HappyHome20
{
    /// these are in KNXnet/IP tunnelling v2 (it requires a send-heartbeat, but reading mac/sn info apparently does not)
    public class LocalKNXIPInterface
    {
        /// ip address of eibd host machine's network interface
        /// X: IP_ADDRESS = eth0, wlan0 is 192.168.1.112.40007
        public string ip_address { get; set; }  //"192.168.1.112"

        /// speculation: address of local network interface used by eibd to access the LANTPUNNELING KNX device, could be a VPN adapter e.g. tun0, but is the same as above in the tested case
        /// X: IFACE_ADDRESS = tun0, else wlan0 is 192.168.1.112.40007
        public string iface_address { get; set; }   //"192.168.1.112"
        public string dev_name { get; set; }
        public ushort? ind_addr { get; set; }  //@"1.1.253"
        public string ind_addr_string => ind_addr==null? null: IndividualAddressToString((ushort)ind_addr);  //@"1.1.253"
        public string mac_address { get; set; }
        public string serial_number { get; set; }

        /// indicates whether the KNX device is in programming mode
        public bool prog_mode_enabled { get; set; }
    }

}

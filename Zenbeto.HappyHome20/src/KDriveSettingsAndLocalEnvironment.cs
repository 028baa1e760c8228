/*
 * Holds optional current and target individual addresses, a port string and the local KNX IP
 * interfaces; the string properties format those addresses, or give null when they are unset.
 */
using static Zenbeto.HappyHome20.Utils.KNXUtils;

namespace Zenbeto.HappyHome20
{
    public class KDriveSettingsAndLocalEnvironment
    {
        public ushort? presentIndividualAddress { get; set; }
        public ushort? individualAddress { get; set; }
        public string port { get; set; }

        /// <summary>
        /// For example, 4607 (0x11FF) becomes "1.1.255".
        /// </summary>
        public string presentIndividualAddressString => presentIndividualAddress==null? null: IndividualAddressToString((ushort)presentIndividualAddress);
        public string individualAddressString => individualAddress==null? null: IndividualAddressToString((ushort)individualAddress);
        public LocalKNXIPInterface[] localKNXIPInterfaces { get; set; }
    }

}

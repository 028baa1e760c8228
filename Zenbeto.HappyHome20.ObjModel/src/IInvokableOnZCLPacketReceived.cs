using System;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    [DomoticBus("Zigbee")]
    public interface IInvokableOnZCLPacketReceived
    {
        /// <summary>
        /// Method invoked by the hub when an attribute report has been received
        /// </summary>
        /// <param name="cp">The <see cref="ChannelProperty"/> affected</param>
        /// <param name="dest">The Zigbee storage recipient of the command</param>
        /// <param name="value">The new value</param>
        void OnAttributeReportReceived(ChannelProperty cp, ZigbeeRecipient dest, object value);

        /// <summary>
        /// Method invoked by the hub when a command not directly implementing attribute reporting has been received
        /// </summary>
        /// <param name="seqno">The outgoing sequence number</param>
        /// <param name="clusterId">One (among many...) possible cluster identifiers</param>
        /// <param name="serverToClient">True in case of response packets, false for commands</param>
        /// <param name="mfgCode">Receiving device code</param>
        /// <param name="command">A number identifying the specific command</param>
        /// <param name="parameters">All command parameters?</param>
        /// <returns>True of the command has been correctly handled by the device model</returns>
        bool OnCommandReceived(byte seqno, UInt16 clusterId, bool serverToClient, UInt16 mfgCode, byte command, params byte[] parameters);
    }
}

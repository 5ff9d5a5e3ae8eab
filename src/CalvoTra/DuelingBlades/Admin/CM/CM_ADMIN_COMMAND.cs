/*
 * Client packet carrying one admin command line to the server; the template holds the command text
 * and writeMe serializes it.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Admin.CM
{
    public class CM_ADMIN_COMMAND : ClientPacketImpl<CM_ADMIN_COMMAND_TEMPLATE>
    {
        #region Constructors

        public CM_ADMIN_COMMAND(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_ADMIN_COMMAND_TEMPLATE packetTemplate) : base( packetId, writeBuffer, protocol, packetTemplate ) {}

        #endregion

        #region ClientPacketImpl<CM_ADMIN_COMMAND_TEMPLATE> Members

        protected override void writeMe(CM_ADMIN_COMMAND_TEMPLATE packetTemplate)
        {
            // The body is the command string alone, written in the base class's string format.
            writeString(packetTemplate.Command);
        }

        #endregion
    }

    /// <summary>
    /// Holds the payload for CM_ADMIN_COMMAND: one command string.
    /// </summary>
    public class CM_ADMIN_COMMAND_TEMPLATE : IClientPacketTemplate
    {
        public string Command;

        public CM_ADMIN_COMMAND_TEMPLATE(string command)
        {
            Command = command;
        }
    }
}

/*
 * Serializes the developer-login authentication packet. The template carries only an account name,
 * and writeMe writes that name followed by an empty string as a second string field.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.DevLogin.CM
{
    public class CM_FAKE_AUTH : ClientPacketImpl<CM_FAKE_AUTH_TEMPLATE>, PreloadingPacket
    {
        public CM_FAKE_AUTH(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_FAKE_AUTH_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_FAKE_AUTH_TEMPLATE packetTemplate)
        {
            writeString(packetTemplate.accountName);
            // The second string field is always written empty, so the packet carries two strings
            // no matter what the template holds.
            writeString(string.Empty);
        }
    }


    public class CM_FAKE_AUTH_TEMPLATE : IClientPacketTemplate
    {
        public string accountName;

        public CM_FAKE_AUTH_TEMPLATE(string accountName)
        {
            this.accountName = accountName;
        }
    }
}

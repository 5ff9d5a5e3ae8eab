/*
 * Builds the client packet that asks the server to switch the player's class. The template carries
 * the chosen PlayerClass, and writeMe writes it into the packet as a single byte.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Inn.CM
{
    public class CM_SWITCH_CLASS : ClientPacketImpl<CM_SWITCH_CLASS_TEMPLATE>
    {
        public CM_SWITCH_CLASS(PacketId packetId, ByteBuffer writeBuffer, Network.IProtocol protocol, CM_SWITCH_CLASS_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        protected override void writeMe(CM_SWITCH_CLASS_TEMPLATE packetTemplate)
        {
            // The enum value is cast to byte, so this payload can only carry class values from 0
            // to 255.
            writeByte((byte)packetTemplate.playerClass);
        }
    }

    public class CM_SWITCH_CLASS_TEMPLATE : IClientPacketTemplate
    {
        public PlayerClass playerClass;

        public CM_SWITCH_CLASS_TEMPLATE(PlayerClass playerClass)
        {
            this.playerClass = playerClass;
        }
    }
}

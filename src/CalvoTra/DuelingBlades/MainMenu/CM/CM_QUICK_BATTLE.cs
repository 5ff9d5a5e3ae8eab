/*
 * Client packet that asks to start a quick battle.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.MainMenu.CM
{
    public class CM_QUICK_BATTLE : ClientPacketImpl<CM_QUICK_BATTLE_TEMPLATE>
    {
        public CM_QUICK_BATTLE(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_QUICK_BATTLE_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate)
        {
        }

        /// <summary>
        /// Writes no body, so only the packet id is sent.
        /// </summary>
        protected override void writeMe(CM_QUICK_BATTLE_TEMPLATE packetTemplate)
        {
            //No parameters currently
        }
    }
}

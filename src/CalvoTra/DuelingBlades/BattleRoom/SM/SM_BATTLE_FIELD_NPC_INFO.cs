/*
 * Server packet whose readPacket decodes a battle-field member's packet data and then an NPC id
 * from the read buffer into public fields.
 */
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    public class SM_BATTLE_FIELD_NPC_INFO : ServerPacketImpl
    {
        public BattleFieldMemberPacketData CharBattleInfo;
        public int NpcId;

        public SM_BATTLE_FIELD_NPC_INFO(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer)
        {
        }


        public override void readPacket()
        {
            // The buffer is read in sequence, so the member data must come before the int;
            // swapping these two reads would misread both fields.
            CharBattleInfo = readPacketData<BattleFieldMemberPacketData>();
            NpcId = readInt();
        }
    }
}

/*
 * Decodes a server message holding one battle-field member's data and that member's character
 * info. The constructor passes the connection, protocol and buffer to the base class, and
 * readPacket then fills both public fields from that buffer.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.DuelingBlades.Player.PacketData;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_BATTLE_FIELD_PLAYER_INFO : ServerPacketImpl
    {
        
        public CalvoTra.DuelingBlades.BattleRoom.PacketData.BattleFieldMemberPacketData CharBattleInfo;
        
        public CalvoTra.DuelingBlades.Player.PacketData.CharacterInfo CharData;
        
        public SM_BATTLE_FIELD_PLAYER_INFO(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            // Battle data comes first; the reads consume the buffer in sequence, so swapping these
            // lines would decode each field from the other's bytes.
            this.CharBattleInfo = this.readPacketData<CalvoTra.DuelingBlades.BattleRoom.PacketData.BattleFieldMemberPacketData>();
            this.CharData = this.readPacketData<CalvoTra.DuelingBlades.Player.PacketData.CharacterInfo>();
        }
    }
}

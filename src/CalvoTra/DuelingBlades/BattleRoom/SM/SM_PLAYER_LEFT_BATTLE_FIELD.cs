/*
 * Decodes a one-field server message naming the player who left the battle field, read as an
 * unsigned byte from the buffer passed to the constructor.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_PLAYER_LEFT_BATTLE_FIELD : ServerPacketImpl
    {
        
        /// <summary>
        /// This is an unsigned byte, so ids range from 0 to 255.
        /// </summary>
        public byte PlayerId;
        
        public SM_PLAYER_LEFT_BATTLE_FIELD(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            this.PlayerId = this.readByte();
        }
    }
}

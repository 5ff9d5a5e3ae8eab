/*
 * Decodes the message that opens a clash, which carries only the opponent's id as a single
 * unsigned byte taken from the buffer given to the constructor.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_START_CLASH : ServerPacketImpl
    {
        
        /// <summary>
        /// Ranges from 0 to 255, the same width as PlayerId in the leave message.
        /// </summary>
        public byte OponentId;
        
        public SM_START_CLASH(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            this.OponentId = this.readByte();
        }
    }
}

/*
 * Decodes a clash outcome as two integer scores, the player's and then the opponent's, read in
 * that order from the buffer.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_CLASH_RESULT : ServerPacketImpl
    {
        
        public int PlayerScore;
        
        public int OponentScore;
        
        public SM_CLASH_RESULT(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            // The wire layout fixes the order: PlayerScore precedes OponentScore, so swapping
            // these reads would exchange the two scores.
            this.PlayerScore = this.readInt();
            this.OponentScore = this.readInt();
        }
    }
}

/*
 * Decodes a batch of turn results using the same length-prefixed layout as the action-results
 * message: a short count followed by that many TurnResult entries.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_TURN_RESULTS : ServerPacketImpl
    {
        
        public CalvoTra.DuelingBlades.BattleRoom.PacketData.TurnResult[] TurnResults;
        
        public SM_TURN_RESULTS(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            short length = this.readShort();
            // The array is sized from the count before any entry is read, so a count of 3 gives
            // three slots filled at indexes 0 to 2. A count of zero gives an empty array, and a
            // negative count throws OverflowException.
            this.TurnResults = new CalvoTra.DuelingBlades.BattleRoom.PacketData.TurnResult[length];
            for (int i = 0; (i < length); i = (i + 1))
            {
                this.TurnResults[i] = this.readPacketData<CalvoTra.DuelingBlades.BattleRoom.PacketData.TurnResult>();
            }
        }
    }
}

/*
 * Decodes a list of creature action results laid out as a length-prefixed array. The buffer holds
 * a short count, then that many entries read one by one.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_EXECUTE_ACTIONS : ServerPacketImpl
    {
        
        public CalvoTra.DuelingBlades.BattleRoom.PacketData.CreatureActionsResult[] ActionsResult;
        
        public SM_EXECUTE_ACTIONS(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            // A short count caps the list at 32767 entries. A count of zero gives an empty array
            // and skips the loop, while a negative count makes the array allocation throw
            // OverflowException.
            short length = this.readShort();
            this.ActionsResult = new CalvoTra.DuelingBlades.BattleRoom.PacketData.CreatureActionsResult[length];
            for (int i = 0; (i < length); i = (i + 1))
            {
                this.ActionsResult[i] = this.readPacketData<CalvoTra.DuelingBlades.BattleRoom.PacketData.CreatureActionsResult>();
            }
        }
    }
}

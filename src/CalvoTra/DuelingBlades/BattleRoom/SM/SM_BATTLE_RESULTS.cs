/*
 * Decodes the end-of-battle message from the buffer given to the constructor. readPacket reads a
 * signed winner id, a timeout flag and a reward block, in that fixed order.
 */
namespace CalvoTra.Duelingblades.BattleRoom.SM
{
    using CalvoTra.DuelingBlades.BattleRoom.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    
    public class SM_BATTLE_RESULTS : ServerPacketImpl
    {
        
        /// <summary>
        /// This is a signed byte, so the wire value can fall below zero, unlike the unsigned ids in
        /// the other battle messages.
        /// </summary>
        public sbyte WinnerId;
        
        public bool TimedOut;
        
        public CalvoTra.DuelingBlades.BattleRoom.PacketData.RewardsPacketData Reward;
        
        public SM_BATTLE_RESULTS(CalvoTra.UnityCommons.Network.IConnection connection, CalvoTra.DuelingBlades.Network.IProtocol protocol, CalvoTra.UnityCommons.Network.Buffer.ByteBuffer readBuffer) : 
                base(connection, protocol, readBuffer)
        {
        }
        
        public override void readPacket()
        {
            this.WinnerId = this.readSByte();
            this.TimedOut = this.readBool();
            this.Reward = this.readPacketData<CalvoTra.DuelingBlades.BattleRoom.PacketData.RewardsPacketData>();
        }
    }
}

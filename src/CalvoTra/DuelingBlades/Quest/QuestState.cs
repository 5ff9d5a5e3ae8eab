/*
 * Quest snapshot received from the server, read in the fixed order byte, byte, int, byte, bool.
 * writeMe writes nothing, and in the code shown the type is only read.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Quest
{
    public class QuestState : IPacketData
    {
        public byte LastUnlockedChallengerForPractice;
        public byte ChallengerToUnlock;
        public int WinsToUnlock;
        public byte ChallengerToFight;
        public bool ChallengerToFightRevealed;

        public void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
        {
        }

        public void readMe(IProtocol protocol, ByteBuffer readBuffer)
        {
            // The field order is the wire order; reordering these reads would shift every value
            // after the change.
            this.LastUnlockedChallengerForPractice = protocol.readByte(readBuffer);
            this.ChallengerToUnlock = protocol.readByte(readBuffer);
            this.WinsToUnlock = protocol.readInt(readBuffer);
            this.ChallengerToFight = protocol.readByte(readBuffer);
            this.ChallengerToFightRevealed = protocol.readBool(readBuffer);
        }
    }
}

/*
 * Decodes a server packet holding a CurrentCP value and an array of ClassProgressionUpgrade
 * records. readPacket reads fields in wire order: an int, a short count, then that many upgrade
 * records.
 */
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
namespace CalvoTra.Duelingblades.ClassTree.SM
{
    public class SM_CLASS_PROGRESSION_INFO : ServerPacketImpl
    {
        public int CurrentCP;
        public ClassProgressionUpgrade[] Upgrades;

        public SM_CLASS_PROGRESSION_INFO(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer)
        {
        }

        public override void readPacket()
        {
            CurrentCP = readInt();
            // A count of zero leaves Upgrades as an empty array, not null.
            int upgradesCount = readShort();
            Upgrades = new ClassProgressionUpgrade[upgradesCount];
            for (int i = 0; i < Upgrades.Length; i++)
                Upgrades[i] = readPacketData<ClassProgressionUpgrade>();
		}
	}
}

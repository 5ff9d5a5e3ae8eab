/*
 * Carries one class and its progression level as a packet payload. It is serialized as two bytes
 * in a fixed order: the class first, then the level. The empty constructor lets a reader create an
 * instance and fill it through readMe.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.ClassTree.PacketData {
	public class ClassProgressionUpgrade : IPacketData {
		
		public PlayerClass PlayerClass;
		public byte ProgressionLevel;
		
		public ClassProgressionUpgrade() {
			
		}
		
		public ClassProgressionUpgrade(PlayerClass playerClass, byte progressionLevel) {
			PlayerClass = playerClass;
			ProgressionLevel = progressionLevel;
		}
		
		public void writeMe (IProtocol protocol, ByteBuffer writeBuffer) {
			protocol.writeByte (writeBuffer, (byte) PlayerClass);
			protocol.writeByte (writeBuffer, ProgressionLevel);
		}
		
		public void readMe (IProtocol protocol, ByteBuffer readBuffer) {
			// Reads in the same order writeMe wrote. The class byte is turned back into the enum
			// through readEnum.
			PlayerClass = (PlayerClass) protocol.readEnum (readBuffer, typeof(PlayerClass));
			ProgressionLevel = protocol.readByte (readBuffer);
		}
		
		public override string ToString ()	{
			return  "ClassProgressionUpgrade [playerClass=" + PlayerClass +
					", progressionLevel=" + ProgressionLevel + "]";
		}
	}
}

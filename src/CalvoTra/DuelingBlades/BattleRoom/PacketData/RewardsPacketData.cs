/*
 * Reward values decoded in order: short Exp, short Bp, then int Gold. writeMe sends nothing.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class RewardsPacketData : IPacketData{

    public short Exp;
    public short Bp;
    public int Gold;

    public RewardsPacketData() {}

    public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
    }

    public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      Exp = protocol.readShort(readBuffer);
      Bp = protocol.readShort(readBuffer);
      Gold = protocol.readInt(readBuffer); 
    }
  }
}

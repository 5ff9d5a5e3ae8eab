/*
 * Per-creature battlefield state exchanged through the protocol; readMe must consume the fields in
 * exactly the order that writeMe emits them.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class BattleFieldMemberPacketData : IPacketData {

    public byte BattlefieldCharIndex;
    public short CurrentHp;
    public short MaxHp;
    public short CurrentEp;
    public byte MaxEp;
    public float MoveDistance;
    public float X;
    public float Z;
    public short R;

    public BattleFieldMemberPacketData() {
    }

    public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      // Wire order is: a byte index, short CurrentHp, short MaxHp, byte-sized CurrentEp and MaxEp,
      // then the floats MoveDistance, X and Z, and finally a short R. Any change on one side needs
      // the same change in readMe.
      protocol.writeByte(writeBuffer, BattlefieldCharIndex);
      protocol.writeShort(writeBuffer, CurrentHp);
      protocol.writeShort(writeBuffer, MaxHp);
      protocol.writeByte(writeBuffer, CurrentEp);
      protocol.writeByte(writeBuffer, MaxEp);
      protocol.writeFloat(writeBuffer, MoveDistance);
      protocol.writeFloat(writeBuffer, X);
      protocol.writeFloat(writeBuffer, Z);
      protocol.writeShort(writeBuffer, R);
    }

    public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      BattlefieldCharIndex = protocol.readByte(readBuffer);
      CurrentHp = protocol.readShort(readBuffer);
      MaxHp = protocol.readShort(readBuffer);
      CurrentEp = protocol.readByte(readBuffer);
      MaxEp = protocol.readByte(readBuffer);
      MoveDistance = protocol.readFloat(readBuffer);
      X = protocol.readFloat(readBuffer);
      Z = protocol.readFloat(readBuffer);
      R = protocol.readShort(readBuffer);
    }
  }
}

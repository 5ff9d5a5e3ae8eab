/*
 * Attack request whose only payload is a short Direction, written and read with the protocol's
 * short codec, so both sides must agree on this single field.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class AttackActionRequest : ActionRequest {
    public short Direction;

    public AttackActionRequest(short direction) : base(ActionType.ATTACK) {
      this.Direction = direction;
    }

    public override void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      protocol.writeShort(writeBuffer, Direction);
    }

    public override void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      Direction = protocol.readShort(readBuffer);
    }
  }
}

/*
 * Move request that carries its target inside a MoveActionResult, so the position's wire format is
 * defined by that class's writeMe and readMe.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class MoveActionRequest : ActionRequest {
    public MoveActionResult MoveInfo;

    public MoveActionRequest(Vector2 newPosition) : base(ActionType.MOVE) {
      // Only NewPosition is set; DmgDuringMovement keeps its default of 0.
      MoveInfo = new MoveActionResult(newPosition);
    }
    public override void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      protocol.writePacketData(writeBuffer, MoveInfo); 
    }

    public override void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      MoveInfo = protocol.readPacketData<MoveActionResult>(readBuffer);
    }
  }
}

/*
 * Movement data used both by the outgoing move request and by decoded move results.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class MoveActionResult : IPacketData,ActionResult {
    public Vector2 NewPosition;
    public int DmgDuringMovement;

    public MoveActionResult() {}

    public MoveActionResult(Vector2 newPosition) {
      NewPosition = newPosition;
    }

    /// <summary>
    /// Writes only the two coordinates, which is the form the outgoing request uses.
    /// </summary>
    public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      protocol.writeFloat(writeBuffer, NewPosition.x);
      protocol.writeFloat(writeBuffer, NewPosition.y);
    }

    /// <summary>
    /// Reads x and y, then an int into DmgDuringMovement, so the incoming form is one int longer
    /// than the outgoing one.
    /// </summary>
    public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      float x = protocol.readFloat(readBuffer);
      float y = protocol.readFloat(readBuffer);
      DmgDuringMovement = protocol.readInt(readBuffer);
      NewPosition = new Vector2(x, y);
    }
  }
}

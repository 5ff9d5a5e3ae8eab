/*
 * Base outgoing action request that records its ActionType; its empty writeMe and readMe carry no
 * payload, and subclasses override them to add one.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class ActionRequest :IPacketData{
    public ActionType ActionType;

    public ActionRequest(ActionType actionType) {
      ActionType = actionType;
    }

    public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
    }

    public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer) {
    }
  }
}

/*
 * Defense request; it adds no payload to the base request.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class DefendActionRequest : ActionRequest {

    public DefendActionRequest() : base(ActionType.DEFENSE) {
    }
  }
}

/*
 * Decodes one creature's action results: a player id, then a short count, then that many entries,
 * each prefixed by an ActionType tag. A count of 0 gives an empty array.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class CreatureActionsResult : IPacketData {
    public byte PlayerId;
    public ActionResult[] Actions;

    public CreatureActionsResult(){}

    public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      //not i need
    }

    public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      PlayerId = protocol.readByte(readBuffer);
      short actionCount = protocol.readShort(readBuffer);
      Actions = new ActionResult[actionCount];
      for (int i = 0; i < actionCount; i++) {
        ActionType actionType =
          (ActionType)protocol.readEnum(readBuffer, typeof(ActionType));
        // MOVE entries become MoveActionResult, and every other tag, attack and defense included,
        // is read as SkillActionResult; a new non-skill payload type would need its own case here.
        switch (actionType) {
          case ActionType.MOVE:
            Actions[i] = protocol.readPacketData<MoveActionResult>(readBuffer);
            break;
          default:
            Actions[i] = protocol.readPacketData<SkillActionResult>(readBuffer);
            break;
        }
      }
    }
  }
}

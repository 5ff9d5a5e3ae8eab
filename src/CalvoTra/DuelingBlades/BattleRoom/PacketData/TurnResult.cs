/*
 * Decodes one player's per-turn result: the id, the current EP, an int of effect status bits, a
 * counted list of effect updates, and then a counted list of tagged action results.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Action;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class TurnResult : IPacketData {
    public byte PlayerId;
    public byte CurrentEp;
    public int BitwiseEffectStatus;
    public EffectStatusUpdate[] Effects;
    public ActionResult[] Actions;

    public TurnResult() {}

    public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      //not i need
    }

    public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      PlayerId = protocol.readByte(readBuffer);
      CurrentEp = protocol.readByte(readBuffer);
      // Kept as a raw int; no individual bits are interpreted here.
      BitwiseEffectStatus = protocol.readInt(readBuffer);
      short effectCount = protocol.readShort(readBuffer);
      Effects = new EffectStatusUpdate[effectCount];
      for (int i = 0; i < effectCount; i++) {
        Effects[i] = protocol.readPacketData<EffectStatusUpdate>(readBuffer);
      }

      // Actions follow the same tag rule as CreatureActionsResult: a MOVE tag reads a
      // MoveActionResult and any other tag reads a SkillActionResult. Each count is a short read
      // just before its list, and a count of 0 gives an empty array.
      short actionCount = protocol.readShort(readBuffer);
      Actions = new ActionResult[actionCount];
      for (int i = 0; i < actionCount; i++) {
        ActionType actionType =
          (ActionType)protocol.readEnum(readBuffer, typeof(ActionType));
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

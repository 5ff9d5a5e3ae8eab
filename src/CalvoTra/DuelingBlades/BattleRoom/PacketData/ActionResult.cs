namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  /// <summary>
  /// One action's outcome as the server sends it in a turn result: a move or a skill result.
  /// </summary>
  public interface ActionResult {
  }
}

/// <summary>
/// Holds one shared string constant, GO_BATTLE_FIELD_MANAGER, for use across the code.
/// </summary>
public class DBConstants
{
    public const string GO_BATTLE_FIELD_MANAGER = "BattleFieldManager";
}

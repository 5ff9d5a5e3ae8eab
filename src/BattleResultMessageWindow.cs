using UnityEngine;

/// <summary>
/// The battle result window; BattleResultMessages sets the result it shows through the
/// "BattleResultWindow_Set_State" message.
/// </summary>
public class BattleResultMessageWindow : MonoBehaviour
{
    public enum eState
    {
        SUCCESS_RESULT,
        SUCCESS_RESULT_BY_OPPONENT_TIME,
        NO_RESULT_BY_TIME,
        NO_RESULT_BY_1_TURN,
        FAIL_RESULT,
        FAIL_RESULT_BY_YOUR_TIME
    }

    private eState state;

    private void BattleResultWindow_Set_State(eState state)
    {
        this.state = state;
    }
}

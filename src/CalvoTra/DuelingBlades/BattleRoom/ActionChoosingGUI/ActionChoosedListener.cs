/*
 * Callback that receives the id of an action chosen in battle.
 */
namespace CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI
{
    public interface ActionChoosedListener
    {
        void ActionChoosed(int actionId);
    }
}

/*
 * Empty template for CM_CANCEL_QUICK_BATTLE.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.MainMenu.CM
{
    public class CM_CANCEL_QUICK_BATTLE_TEMPLATE : IClientPacketTemplate
    {
        //NO PARAMS REQUIRED
    }
}

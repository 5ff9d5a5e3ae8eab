/*
 * Empty template for CM_QUICK_BATTLE; it has no fields.
 */
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.MainMenu.CM
{
    public class CM_QUICK_BATTLE_TEMPLATE : IClientPacketTemplate
    {
        //No parameters currently
    }
}

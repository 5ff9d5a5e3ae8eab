/*
 * Handles the server's access-level packet by storing the level in the shared characters
 * container, where AdminConsoleController reads it to decide whether the admin console is usable.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Account.SM
{
    public class SM_SET_ACCESS_LEVEL_REQUEST : ServerRequestImpl<SM_SET_ACCESS_LEVEL>
    {
        private readonly CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;
       
        #region ServerRequestImpl<SM_SET_ACCESS_LEVEL> Members

        protected override void run(SM_SET_ACCESS_LEVEL serverPacket)
        {
            charDataContainer.AccountAccessLevel = serverPacket.AccountAccessLevel;
        }

        #endregion
    }
}

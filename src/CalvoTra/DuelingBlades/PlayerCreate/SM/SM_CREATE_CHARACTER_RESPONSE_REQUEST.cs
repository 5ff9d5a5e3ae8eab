/*
 * Handles the server's reply to a character creation request. Every result is first broadcast to
 * the creation callbacks. Only on CREATED does the returned character become the active one, the
 * creation scene's GUI connector get finalized with that player, and loading of the common
 * animations start for it.
 */
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.UnityCommons;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.MainMenu;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.PlayerCreate.SM
{
    public class SM_CREATE_CHARACTER_RESPONSE_REQUEST : ServerRequestImpl<SM_CREATE_CHARACTER_RESPONSE>
    {
        /// <summary>
        /// All four dependencies are fetched from DuelingBladesInjector when the handler instance
        /// is constructed, not when run is called.
        /// </summary>
        private readonly ICharacterCreationCallbacks characterCreationCallbacks = DuelingBladesInjector.ICharacterCreationCallbacks;
        private readonly CharactersDataContainer charactersDataContainer = DuelingBladesInjector.CharactersDataContainer;
        private readonly ILoadingTaskUtil loadingTaskUtil = DuelingBladesInjector.ILoadingTaskUtil;
        private readonly AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;

        protected override void run(SM_CREATE_CHARACTER_RESPONSE serverPacket)
        {
            characterCreationCallbacks.BroadcastCreateCharacterResponse(serverPacket.CharacterCreationResult);
            if (serverPacket.CharacterCreationResult == CharacterCreationResult.CREATED)
            {
                // This has to run before ActivePlayer is read below, because the player passed to
                // the GUI and to the animation task comes from this call.
                charactersDataContainer.SetActiveCharacter(serverPacket.CharacterInfo, serverPacket.Connection);

                GamePlayer activePlayer = charactersDataContainer.ActivePlayer;

                // The scene must contain an object named "PlayerCreationElements" that carries
                // this component. GameObject.Find returns null when no such object exists, and the
                // chained GetComponent call would then throw.
                PlayerCreationGUIConnector pcgui = GameObject.Find("PlayerCreationElements").GetComponent<PlayerCreationGUIConnector>();
                pcgui.FinalizeCharacterCreation(activePlayer);

                loadingTaskUtil.ExecuteLoadingTasks(new ILoadingTask[] { new LoadCommonAnimations(animationLoader, charactersDataContainer.ActivePlayer) });
            }
        }
    }
}

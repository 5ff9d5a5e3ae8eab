/*
 * Forwards the server's name-validation result, unchanged, to the character creation callbacks,
 * which are fetched from the injector when the handler is constructed.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons.Network.Server;


namespace CalvoTra.DuelingBlades.PlayerCreate.SM
{
    public class SM_VALIDATE_NAME_RESPONSE_REQUEST : ServerRequestImpl<SM_VALIDATE_NAME_RESPONSE>
    {
        private readonly ICharacterCreationCallbacks _characterCreationCallbacks = DuelingBladesInjector.ICharacterCreationCallbacks;

        protected override void run(SM_VALIDATE_NAME_RESPONSE serverPacket)
        {
            _characterCreationCallbacks.BroadcastValidateNameResponse(serverPacket.ValidateNameResult);
        }
    }
}

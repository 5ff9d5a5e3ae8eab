/*
 * Carries the player's accept-or-decline answer to a duel as a client packet template.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	public class CM_DUEL_RESPONSE_TEMPLATE : IClientPacketTemplate 
	{
		public bool accept;
		public CM_DUEL_RESPONSE_TEMPLATE(bool accept)
		{
			this.accept = accept;
		}
	}
}

/*
 * Carries the PlayerId that the client packet registered for this template type writes; the id is
 * kept as it is given.
 */
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	public class CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE : IClientPacketTemplate
	{
		public PlayerId playerId;
		public CM_KICK_ANOTHER_PLAYER_FROM_LOBBY_TEMPLATE(PlayerId playerId)
		{
			this.playerId = playerId;
		}
	}
}

/*
 * Client packet template that carries only the PlayerId of the ally a duel request is aimed at.
 */
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	public class CM_REQUEST_ALLY_DUEL_TEMPLATE : IClientPacketTemplate 
	{
		public PlayerId allyId;
		public CM_REQUEST_ALLY_DUEL_TEMPLATE(PlayerId allyId)
		{
			this.allyId = allyId;
		}
	}
}

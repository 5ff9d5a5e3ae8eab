/*
 * Client packet template that carries only the PlayerId of the ally a give-AP request targets.
 */
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	public class CM_GIVE_AP_TEMPLATE : IClientPacketTemplate 
	{
		public PlayerId allyId;
		public CM_GIVE_AP_TEMPLATE(PlayerId allyId)
		{
			this.allyId = allyId;
		}
	}
}

using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Empty template, since the packet writes no fields.
	/// </summary>
	public class CM_REQUEST_LOBBY_STATS_TEMPLATE : IClientPacketTemplate
	{
		public CM_REQUEST_LOBBY_STATS_TEMPLATE()
		{
		}
	}
}

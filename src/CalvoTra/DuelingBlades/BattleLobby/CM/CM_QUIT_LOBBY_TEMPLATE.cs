using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM
{
	/// <summary>
	/// Empty template, since the packet writes no fields.
	/// </summary>
	public class CM_QUIT_LOBBY_TEMPLATE : IClientPacketTemplate
	{
		public CM_QUIT_LOBBY_TEMPLATE()
		{
		}
	}
}

using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.BattleLobby
{
	/// <summary>
	/// One player in the lobby room: its position (0 is the room master), ready flag and player.
	/// </summary>
	public class BattleLobbyMember
	{
		public byte Position { get; private set; }
		public bool IsReady { get; set; }
		public GamePlayer Player { get; private set; }
		/// <summary>
		/// True for the player playing on this client.
		/// </summary>
		public bool IsActivePlayer { get; private set; }

		public BattleLobbyMember(byte position, bool isReady, GamePlayer player, bool isActivePlayer)
		{
			Position = position;
			IsReady = isReady;
			Player = player;
			IsActivePlayer = isActivePlayer;
		}
	}
}

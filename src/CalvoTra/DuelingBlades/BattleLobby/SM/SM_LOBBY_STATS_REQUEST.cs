/*
 * Applies a lobby stats packet by storing the reward percentage and same-opponent count on the
 * room. It then copies the opponent level, BP and current streak onto each non-active member that
 * has a player, and raises the lobby-info callback.
 */
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_LOBBY_STATS_REQUEST : ServerRequestImpl<SM_LOBBY_STATS_NEW>
	{
		private BattleLobbyCallbacks battleLobbyCallbacks = DuelingBladesInjector.BattleLobbyCallbacks;
		private BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
		
		protected override void run (SM_LOBBY_STATS_NEW serverPacket)
		{
			// Truncated to a whole percentage, so 0.5 becomes 50.
			battleLobbyRoom.RewardModifierPercent = (int)(100 * serverPacket.RewardModifier);
			battleLobbyRoom.SameOpponentCount24h = serverPacket.SameOpponentCount;
			// The packet holds a single set of opponent values, so every non-active member
			// receives the same numbers.
			foreach (BattleLobbyMember battleLobbyMember in battleLobbyRoom.BattleRoomMembersInfo) {
				if(!battleLobbyMember.IsActivePlayer){
					GamePlayer player = battleLobbyMember.Player;
					if(player != null){
						player.PlayerCommonData.Exp.SetLevel(serverPacket.OponnentLevel);
						player.PlayerCommonData.Bp = serverPacket.OponnentBp;
						player.BattleStats.CurrentStreak = serverPacket.OpponentCurrentStreak;
					}
				}
			}
			
			battleLobbyCallbacks.BattleLobbyRoomInfoReceived();
		}
	}
}

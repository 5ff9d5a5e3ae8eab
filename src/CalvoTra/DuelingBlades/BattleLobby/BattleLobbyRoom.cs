using System.Collections.Generic;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;

namespace CalvoTra.DuelingBlades.BattleLobby
{
	/// <summary>
	/// The lobby room the player is in, as the server last described it: members, battlefield,
	/// reward bonus and the count of battles against the same opponent in the last 24 hours.
	/// </summary>
	public class BattleLobbyRoom
	{
		private const string CONFIG_MAX_RANKED_BATTLES_24H = "MAX_RANKED_BATTLES_24H";
		private const byte MASTER_POSITION = 0;

		public int BattleFieldId { get; set; }
		public int RewardModifierPercent { get; set; }
		public int SameOpponentCount24h { get; set; }
		/// <summary>
		/// Set once the lobby's players are placed; cleared on leaving it.
		/// </summary>
		public bool IsInLobby { get; set; }

		private List<BattleLobbyMember> battleRoomMembersInfo = new List<BattleLobbyMember>();

		public List<BattleLobbyMember> BattleRoomMembersInfo
		{
			get { return battleRoomMembersInfo; }
		}

		public void SetBattleRoomMemberInfos(List<BattleLobbyMember> battleLobbyMembers)
		{
			battleRoomMembersInfo = battleLobbyMembers;
		}

		/// <summary>
		/// The id of the member at position 0, or null while nobody holds it.
		/// </summary>
		public PlayerId GetMasterId()
		{
			foreach (BattleLobbyMember member in battleRoomMembersInfo)
			{
				if (member.Position == MASTER_POSITION && member.Player != null)
				{
					return member.Player.Id;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when no member has that id.
		/// </summary>
		public GamePlayer GetPlayerByCharId(PlayerId playerId)
		{
			foreach (BattleLobbyMember member in battleRoomMembersInfo)
			{
				if (member.Player != null && member.Player.Id == playerId)
				{
					return member.Player;
				}
			}
			return null;
		}

		public void SetReadyPlayer(PlayerId playerId)
		{
			foreach (BattleLobbyMember member in battleRoomMembersInfo)
			{
				if (member.Player != null && member.Player.Id == playerId)
				{
					member.IsReady = true;
				}
			}
		}

		public void SetPlayersNotReady()
		{
			foreach (BattleLobbyMember member in battleRoomMembersInfo)
			{
				member.IsReady = false;
			}
		}

		public bool IsAllPlayersready()
		{
			return battleRoomMembersInfo.TrueForAll(member => member.IsReady);
		}

		/// <summary>
		/// A battle counts for the ranking while battles against the same opponent in the last 24
		/// hours are below the configured cap.
		/// </summary>
		public bool IsRankedBattle()
		{
			return SameOpponentCount24h < GameConfig.GetIntParam(CONFIG_MAX_RANKED_BATTLES_24H);
		}

		/// <summary>
		/// Forgets the room's members, battlefield and stats; IsInLobby is left to the caller.
		/// </summary>
		public void ClearBattleLobbyInfo()
		{
			battleRoomMembersInfo = new List<BattleLobbyMember>();
			BattleFieldId = 0;
			RewardModifierPercent = 0;
			SameOpponentCount24h = 0;
		}
	}
}

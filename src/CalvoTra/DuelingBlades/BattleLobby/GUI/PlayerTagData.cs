/*
 * Holds one lobby slot's tag layout and answers the GUI's questions about the member shown in it.
 * Each getter first checks that a member with a player is assigned; if so it reads that player's
 * data, otherwise it returns a fallback. With realValue true the fallback is an empty string; with
 * false it is fixed sample text, so a tag is never blank before the first member update. The GUI
 * sets battleLobbyMember and uses the two cache fields to keep the class icon.
 */
using System;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleLobby.GUI
{
	[Serializable]
	public class PlayerTagData
	{
		public LobbySide Side;
		public Vector2 TagOffset;

		/// <summary>
		/// Icon loaded for cachedPlayerClass; the GUI reloads it only when the current class
		/// differs or no texture is held.
		/// </summary>
		internal Texture2D playerClassIconTexture;
		internal PlayerClass cachedPlayerClass;
		internal BattleLobbyMember battleLobbyMember;

		internal PlayerClass GetPlayerClass(bool inGame)
		{
			if(isPlayerInThisLobbyPosition())
			{
				return battleLobbyMember.Player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
			}
			else
			{
				// An empty slot reports NOVICE, so the icon lookup still resolves a class.
				return PlayerClass.NOVICE;
			}
		}

		internal string GetPlayerName(bool realValue)
		{
			if(isPlayerInThisLobbyPosition())
			{
				return battleLobbyMember.Player.PlayerCommonData.Name;
			}
			else
			{
				return realValue ? string.Empty : "Luno";
			}
		}

		internal string GetPlayerLevel(bool realValue)
		{
			if(isPlayerInThisLobbyPosition())
			{
				// Concatenating with an empty string turns the number into text, e.g. level 12
				// gives "12".
				return battleLobbyMember.Player.PlayerCommonData.Level + string.Empty;
			}
			else
			{
				return realValue ? string.Empty : "35";
			}
		}

		internal string GetBP(bool realValue)
		{
			if(isPlayerInThisLobbyPosition())
			{
				return battleLobbyMember.Player.PlayerCommonData.Bp + string.Empty;
			}
			else
			{
				return realValue ? string.Empty : "355";
			}
		}

        internal string GetWinStreak(bool realValue)
        {
            if(isPlayerInThisLobbyPosition())
            {
				return battleLobbyMember.Player.BattleStats.CurrentStreak + string.Empty;
            }
            else
            {
                return realValue ? string.Empty : "3555";
            }
        }

		/// <summary>
		/// Checks only the member, not its player: position 0 is master; with no member, the result
		/// is false in game and true outside, e.g. in the editor.
		/// </summary>
		internal bool isRoomMaster(bool inGame)
		{
			if(battleLobbyMember != null && battleLobbyMember.Position == 0)
			{
				return true;
			}
			else
			{
				return inGame? false : true;
			}
		}

		internal bool IsReady()
		{
			if(isPlayerInThisLobbyPosition())
			{
				return battleLobbyMember.IsReady;
			}
			else
			{
				return false;
			}
		}

		internal bool CanJoinBattle()
		{
			if(isPlayerInThisLobbyPosition())
			{
				// Ap 5 against a configured cost of 10 gives false and a "NEED AP" button; empty
				// slots return true so they never show it.
				return battleLobbyMember.Player.PlayerCommonData.Ap >= GameConfig.GetIntParam("AP_COST_TO_BATTLE_PLAYER");
			}
			else
			{
				return true;
			}
		}

		internal bool IsActivePlayer()
		{
			return battleLobbyMember != null ? battleLobbyMember.IsActivePlayer : false;
		}

	    /// <summary>
	    /// True for an occupied slot, or for any slot while real values are not yet requested.
	    /// </summary>
	    internal bool isPlayer(bool realValue)
		{
            return isPlayerInThisLobbyPosition()  || !realValue;
		}

        private bool isPlayerInThisLobbyPosition()
        {
            return battleLobbyMember != null && battleLobbyMember.Player != null;
        }

		/// <summary>
		/// Needs an assigned member; it only flips the local flag, and the server request is sent
		/// separately by the GUI.
		/// </summary>
		internal void SetReady()
		{
			battleLobbyMember.IsReady = true;
		}
	}
}

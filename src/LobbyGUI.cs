/*
 * Abstract base for lobby screens. Subclasses implement the display methods LobbyController calls
 * and report user actions through the protected Request helpers, which raise the matching events.
 * Each helper checks for null first, so raising an event with no subscriber does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.GUI;
using CalvoTra.DuelingBlades.Player.PacketData;

public abstract class LobbyGUI : MonoBehaviour {

	public delegate void OnLobbyEvent();
	public delegate void OnSendChatEvent(string message);

	public delegate void OnStageSelectedEvent(int battlefieldId);
	public delegate void OnKickEvent(PlayerId playerId);

	/// <summary>
	/// LobbyController subscribes to all six events in RegisterEventListeners and removes them in
	/// OnDestroy.
	/// </summary>
	public event OnLobbyEvent OnRequestStart;
	public event OnLobbyEvent OnRequestLeave;
	public event OnLobbyEvent OnRequestReady;
	public event OnStageSelectedEvent OnUpdateSelectedStage;
	public event OnSendChatEvent OnRequestSendChat;
	public event OnKickEvent OnRequestKick;

	public abstract void MembersInfoUpdated(List<BattleLobbyMember> list, bool activePlayerIsRoomMaster);
	public abstract void UpdateSelectedBattleField(int battleFieldId);

	public abstract void SetBattlefieldInfos(BattleFieldInfoHolder[] battleFieldInfos);
	public abstract void SetRewardModifierPercent(int rewardModPercent);

	public abstract void OnReceivedNotification(string message);
	public abstract void OnReceivedChat(string message);
	
	public abstract void SetRankedBattleStatus(bool ranked);

	protected void RequestStart() {
		if (OnRequestStart != null) {
			OnRequestStart();
		}
	}

	protected void RequestLeave() {
		if (OnRequestLeave != null) {
			OnRequestLeave();
		}
	}

	protected void RequestReady() {
		if (OnRequestReady != null) {
			OnRequestReady();
		}
	}

	protected void RequestUpdateSelectedStage(int battlefieldId) {
		if (OnUpdateSelectedStage != null) {
			OnUpdateSelectedStage(battlefieldId);
		}
	}

	protected void RequestKick(PlayerId playerId) {
		if (OnRequestKick != null) {
			OnRequestKick(playerId);
		}
	}

	/// <summary>
	/// Despite its name, this only raises OnRequestSendChat; the controller's handler is what sends
	/// the message to the server.
	/// </summary>
	protected void SendMessageToBattleLobby(string message) {
		if (OnRequestSendChat != null) {
			OnRequestSendChat(message);
		}
	}
}

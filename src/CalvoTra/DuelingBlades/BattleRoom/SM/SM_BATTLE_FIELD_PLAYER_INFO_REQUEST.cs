/*
 * Applies a server snapshot of one battlefield player. A player already on the field, found by
 * player id, gets its EP and HP overwritten and, outside a clash, its position and yaw, including
 * on its scene object. An unknown player is resolved to the local active player, a lobby member or
 * a new factory player. It is then given fresh battle info, added to the field and spawned through
 * the room callbacks. CreateBattleInfo is also used by the NPC handler.
 */
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network.Server;
using UnityEngine;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_BATTLE_FIELD_PLAYER_INFO_REQUEST : ServerRequestImpl<SM_BATTLE_FIELD_PLAYER_INFO> {
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;
		private readonly CharactersDataContainer charDataContainer = DuelingBladesInjector.CharactersDataContainer;
		private readonly PlayerFactory playerFactory = DuelingBladesInjector.PlayerFactory;
		private readonly BattleLobbyRoom battleLobbyRoom = DuelingBladesInjector.BattleLobbyRoom;
		/// <summary>
		/// Packets carry only X and Z, so every battle position sits at this height.
		/// </summary>
		private static readonly float DEFAULT_MAP_Y = 0f;

		protected override void run(SM_BATTLE_FIELD_PLAYER_INFO serverPacket) {
			// Players are found by player id, unlike NPCs, which are found by battlefield index.
			GamePlayer player = battleField.GetPlayer(serverPacket.CharData.PlayerId);
			if (player != null) {
				BattleInfo battleInfo = player.BattleInfo;
				battleInfo.PlayerStatus.CurrentEp = serverPacket.CharBattleInfo.CurrentEp;
				battleInfo.PlayerStatus.CurrentHp = serverPacket.CharBattleInfo.CurrentHp;
				// During a clash minigame the snapshot leaves position and rotation untouched.
				if (!MiniGameStarter.IsClashInProgress) {
					battleInfo.Position = new Vector3(serverPacket.CharBattleInfo.X, DEFAULT_MAP_Y, serverPacket.CharBattleInfo.Z);
					battleInfo.Rotation = Quaternion.Euler(0, serverPacket.CharBattleInfo.R, 0);
					if (player.CreatureGameObject != null) {
						player.CreatureGameObject.transform.position = player.BattleInfo.Position;
						player.CreatureGameObject.transform.rotation = player.BattleInfo.Rotation;
					}
				}
				return;
			}

			player = GetPlayer(serverPacket.CharData);
			BattleInfo newBattleInfo = CreateBattleInfo(serverPacket.CharBattleInfo, battleField);
			// Battle info is attached before the player is added to the field and spawned, so both
			// receive it already set.
			player.setBattleInfo(newBattleInfo);
			battleField.AddCreature(player);
			Debug.Log("Sending callback spawn creature for : " + player.Name);
			battleRoomCallbacks.SpawnCreature(player);
		}

		/// <summary>
		/// Will search for gamePlayer in loaded chars, lobby- or else create new one
		/// </summary>
		/// <returns> gamePlayer </returns>
		private GamePlayer GetPlayer(CalvoTra.DuelingBlades.Player.PacketData.CharacterInfo characterInfo) {
			Debug.Log("CHECKING PLAYER "+characterInfo.PlayerId + " vs "+charDataContainer.ActivePlayer.Id+ " is "+ (characterInfo.PlayerId == charDataContainer.ActivePlayer.Id));
			if (characterInfo.PlayerId == charDataContainer.ActivePlayer.Id) {
				return charDataContainer.ActivePlayer;
			}

			// search player in battleLobby members
			GamePlayer member = battleLobbyRoom.GetPlayerByCharId(characterInfo.PlayerId);
			if (member != null) {
				Debug.Log("Found player in lobby!");
				return member;
			}

			// create temp player
			return playerFactory.CreatePlayer(characterInfo);
		}

		/// <summary>
		/// Example: X 3, Z 5, R 90 gives position (3, 0, 5) facing 90 degrees about the y axis,
		/// with status built from max HP, max EP and move distance.
		/// </summary>
		public static BattleInfo CreateBattleInfo(BattleFieldMemberPacketData battleFieldMemberPacketData, BattleField battleField) {
			Vector3 position = new Vector3(battleFieldMemberPacketData.X, DEFAULT_MAP_Y, battleFieldMemberPacketData.Z);
			Quaternion rotation = Quaternion.Euler(0, battleFieldMemberPacketData.R, 0);
			PlayerStatus playerStatus = new PlayerStatus(battleFieldMemberPacketData.MaxHp, battleFieldMemberPacketData.MaxEp, battleFieldMemberPacketData.MoveDistance);
			Debug.Log("====+ READ MOVE DISTANCE AS : " + battleFieldMemberPacketData.MoveDistance + " =======");

			// The object initializer runs after the constructor, so the packet's current EP and HP
			// replace whatever the status constructor set.
			return new BattleInfo(battleFieldMemberPacketData.BattlefieldCharIndex, playerStatus, position, rotation, battleField) {PlayerStatus = { CurrentEp = battleFieldMemberPacketData.CurrentEp, CurrentHp = battleFieldMemberPacketData.CurrentHp }};
		}
	}
}

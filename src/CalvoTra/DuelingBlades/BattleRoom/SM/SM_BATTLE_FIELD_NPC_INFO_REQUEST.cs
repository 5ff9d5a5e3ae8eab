/*
 * Applies a server snapshot of one battlefield NPC. A known NPC, looked up by battlefield index,
 * gets its EP and HP overwritten and, outside a clash, its position and yaw as well. An unknown
 * NPC is built from its template, given battle info by the player handler's shared builder, added
 * to the field and spawned.
 */
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleRoom.SM
{
	public class SM_BATTLE_FIELD_NPC_INFO_REQUEST : ServerRequestImpl<SM_BATTLE_FIELD_NPC_INFO> {
		private readonly NpcData npcData = DuelingBladesInjector.NpcData;
		private readonly BattleField battleField = DuelingBladesInjector.BattleField;
		private readonly BattleRoomCallbacks battleRoomCallbacks = DuelingBladesInjector.BattleRoomCallbacks;

		protected override void run(SM_BATTLE_FIELD_NPC_INFO serverPacket) {
			GameNpc npc = battleField.GetNpc(serverPacket.CharBattleInfo.BattlefieldCharIndex);
			if (npc != null) {
				BattleInfo battleInfo = npc.BattleInfo;
				battleInfo.PlayerStatus.CurrentEp = serverPacket.CharBattleInfo.CurrentEp;
				battleInfo.PlayerStatus.CurrentHp = serverPacket.CharBattleInfo.CurrentHp;
				// While a clash minigame runs, position and rotation are left alone so the
				// snapshot cannot move creatures mid-clash; EP and HP still update.
				if (!MiniGameStarter.IsClashInProgress) {
					battleInfo.Position = new UnityEngine.Vector3(serverPacket.CharBattleInfo.X, 0, serverPacket.CharBattleInfo.Z);
					battleInfo.Rotation = UnityEngine.Quaternion.Euler(0, serverPacket.CharBattleInfo.R, 0);
					if (npc.CreatureGameObject != null) {
						npc.CreatureGameObject.transform.position = npc.BattleInfo.Position;
						npc.CreatureGameObject.transform.rotation = npc.BattleInfo.Rotation;
					}
				}
			} else {
				npc = new GameNpc(npcData.GetNpcTemplate(serverPacket.NpcId));
				// Y is fixed at the player handler's default map height, and the packet's current
				// EP and HP override the status built from the maxima.
				BattleInfo battleInfo = SM_BATTLE_FIELD_PLAYER_INFO_REQUEST.CreateBattleInfo(serverPacket.CharBattleInfo, battleField);
				npc.BattleInfo = battleInfo;
				battleField.AddCreature(npc);
				battleRoomCallbacks.SpawnCreature(npc);
			}
		}
	}
}

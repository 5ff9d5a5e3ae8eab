/*
 * Handles a server character update by copying each changed value onto the active player's common
 * data. AP, gold, diamonds, experience and slot machine spins are set directly, and the skill
 * unlock level goes through the player service. Each value is applied only when its Has… check on
 * the packet passes, so the server can send a partial update.
 */
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.Duelingblades.Player.SM  {
	public class SM_CHARACTER_UPDATE_REQUEST:ServerRequestImpl<SM_CHARACTER_UPDATE> {
		private readonly CharactersDataContainer characterDataContainer = DuelingBladesInjector.CharactersDataContainer;
		private readonly PlayerService playerService = DuelingBladesInjector.PlayerService;
		
		public SM_CHARACTER_UPDATE_REQUEST() { }
		
		protected override void run(SM_CHARACTER_UPDATE serverPacket) {
			GamePlayer player = characterDataContainer.ActivePlayer;
			
			// ap
			if (serverPacket.HasApUpdate()) {
				int maxAp = GameConfig.GetIntParam("MAX_AP");
				// Because && binds tighter than ||, the replenish clock restarts either when the
				// server flags a replenish or when AP falls from at or above MAX_AP to below it,
				// e.g. cap 10, AP 10, new amount 9. The check reads the old AP, so it must run
				// before the assignment below.
				if (serverPacket.ReplenishUpdate || player.PlayerCommonData.Ap >= maxAp && serverPacket.ApAmount < maxAp) {
					player.PlayerCommonData.LastApReplenishTimeMs = DateUtil.ServerTime.GetServerTime();
				}
				player.PlayerCommonData.Ap = serverPacket.ApAmount;
			}
			
			// gold
			if (serverPacket.HasGoldUpdate()) {
				player.PlayerCommonData.Gold = serverPacket.GoldAmount;
			}
			
			// diamonds
			if (serverPacket.HasDiamondsUpdate()) {
				player.PlayerCommonData.Diamonds = serverPacket.DiamondsAmount;
			}

			if (serverPacket.HasSkillUnlockUpdate()) {
				playerService.UpdateEquippedSkillUnlock(serverPacket.SkillUnlockLevel);
			}
			
			if (serverPacket.HasExpUpdateUpdate()) {
				player.PlayerCommonData.Exp.SetExp(serverPacket.newExpValue);
			}

			if (serverPacket.HasSlotMachineSpinUpdate()) {
				player.PlayerCommonData.SlotMachineSpins = serverPacket.slotMachineSpin;
			}
		}
		
	}


}

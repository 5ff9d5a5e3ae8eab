/*
 * Holds the battlefield id for the select packet. The constructor casts the int to a byte, so
 * values above 255 wrap: 257 becomes 1.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.BattleLobby.CM {
	public class CM_SELECT_BATTLE_FIELD_TEMPLATE : IClientPacketTemplate {

		public byte BattleFieldId;

		public CM_SELECT_BATTLE_FIELD_TEMPLATE(int battleFieldId) {
			BattleFieldId = (byte)battleFieldId;
		}
	}
}

/*
 * Plain holder that pairs a battlefield id with its icon texture and display name; LobbyController
 * builds these and passes them to LobbyGUI.SetBattlefieldInfos.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.BattleRoom;

namespace CalvoTra.DuelingBlades.BattleLobby.GUI {
	public class BattleFieldInfoHolder {

		public int FieldId;
		public Texture2D FieldIcon;
		public string DisplayName;

		public BattleFieldInfoHolder(int fieldId, Texture2D icon, string displayName) {
			FieldId = fieldId;
			FieldIcon = icon;
			DisplayName = displayName;
		}

	}
}

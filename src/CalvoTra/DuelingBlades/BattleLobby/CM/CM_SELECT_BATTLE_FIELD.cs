/*
 * Client packet that sends the chosen battlefield to the server. The constructor passes its
 * arguments unchanged to ClientPacketImpl, and writeMe writes the template's BattleFieldId as a
 * single byte.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;

namespace CalvoTra.DuelingBlades.BattleLobby.CM {
	public class CM_SELECT_BATTLE_FIELD : ClientPacketImpl<CM_SELECT_BATTLE_FIELD_TEMPLATE> {

		public CM_SELECT_BATTLE_FIELD(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_SELECT_BATTLE_FIELD_TEMPLATE packetTemplate)
			: base (packetId, writeBuffer, protocol, packetTemplate) {
		}
		
		protected override void writeMe(CM_SELECT_BATTLE_FIELD_TEMPLATE packetTemplate) {
			writeByte(packetTemplate.BattleFieldId);
			
		}

	}
}

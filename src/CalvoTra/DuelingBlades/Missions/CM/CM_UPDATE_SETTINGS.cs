/*
 * Builds the client packet that sends character settings to the server. writeMe writes the array
 * length as a short, then lets each CharacterSettingData write itself in array order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;


namespace CalvoTra.DuelingBlades.Missions.CM {
	
	public class CM_UPDATE_SETTINGS : ClientPacketImpl<CM_UPDATE_SETTINGS_TEMPLATE> {
		
		public CM_UPDATE_SETTINGS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_UPDATE_SETTINGS_TEMPLATE packetTemplate)
			: base(packetId, writeBuffer, protocol, packetTemplate){
			
		}
		protected override void writeMe(CM_UPDATE_SETTINGS_TEMPLATE packetTemplate) {
			// write length of the settings array
			writeShort(packetTemplate.Settings.Length);
			
			for(int i = 0; i < packetTemplate.Settings.Length; i++){
				writePacketData(packetTemplate.Settings[i]);
			}
		}
	}
	public class CM_UPDATE_SETTINGS_TEMPLATE : IClientPacketTemplate {
		/// <summary>
		/// The parameterless constructor leaves this null, and writeMe reads its Length, so it must
		/// be assigned before the packet is written.
		/// </summary>
		public CharacterSettingData[] Settings;

		public CM_UPDATE_SETTINGS_TEMPLATE(CharacterSettingData[] settings) {
			Settings = settings;
		}
		public CM_UPDATE_SETTINGS_TEMPLATE() {
		}
	}
}

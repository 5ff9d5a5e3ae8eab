/*
 * Holds one character setting as an id and a byte value and moves it to and from the wire. writeMe
 * sends the id cast to a byte and then the value, and readMe reads them back in that same order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Settings;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;


namespace CalvoTra.DuelingBlades.PlayerCreate.PacketData {
	public class CharacterSettingData : IPacketData {
		public Setting SettingId;
		public byte SettingValue;
		
		public CharacterSettingData() {}
		
		public CharacterSettingData(Setting setting, byte settingValue){
			this.SettingId = setting;
			this.SettingValue = settingValue;
		}

		public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
			protocol.writeByte(writeBuffer, (byte)SettingId);
			protocol.writeByte(writeBuffer, SettingValue);
		}
		
		public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
			SettingId = (Setting)protocol.readEnum(readBuffer, typeof(Setting));
			SettingValue = protocol.readByte(readBuffer);
		}
	}
}

/*
 * Client packet for the character creation request. Its body holds only the template's
 * CharacterCreationPacketData, written through writePacketData.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.PlayerCreate.CM {
	public class CM_CREATE_CHARACTER : ClientPacketImpl<CM_CREATE_CHARACTER_TEMPLATE> {
		
		public CM_CREATE_CHARACTER(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_CREATE_CHARACTER_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate){}

		/// <summary>
		/// The layout of the creation data is set by that object's own serialization, not here.
		/// </summary>
		protected override void writeMe(CM_CREATE_CHARACTER_TEMPLATE packetTemplate) {
			writePacketData(packetTemplate.CharacterCreationPacketData);
		}
		
	}
}

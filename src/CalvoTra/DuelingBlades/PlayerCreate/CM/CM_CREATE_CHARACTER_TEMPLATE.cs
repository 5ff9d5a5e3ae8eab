/*
 * Holder that passes CharacterCreationPacketData to CM_CREATE_CHARACTER, and its readonly field is
 * set once by the constructor.
 */
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.PlayerCreate.CM
{
	public class CM_CREATE_CHARACTER_TEMPLATE : IClientPacketTemplate
	{
		public readonly CharacterCreationPacketData CharacterCreationPacketData;
		
		public CM_CREATE_CHARACTER_TEMPLATE(CharacterCreationPacketData characterCreationPacketData)
		{
			CharacterCreationPacketData = characterCreationPacketData;
		}
	}

}

/*
 * Client packet whose writeMe writes no fields, paired with a template that holds no data; the
 * constructor only forwards its arguments to the base class.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.BattleRoom.CM
{
	public class CM_PLAYER_READY : ClientPacketImpl<CM_PLAYER_READY_TEMPLATE>
	{
	
		//disable csharp warning
		#pragma warning disable
		
	 	public CM_PLAYER_READY(PacketId packetId, ByteBuffer writeBuffer,  IProtocol protocol, CM_PLAYER_READY_TEMPLATE packetTemplate) 
				: base(packetId, writeBuffer, protocol, packetTemplate) {
		}
		
		protected override void writeMe(CM_PLAYER_READY_TEMPLATE packetTemplate) {
		
		}
	}
}

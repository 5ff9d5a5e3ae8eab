/*
 * Client packet carrying a clash score: writeMe writes one int, the template's Score, and the
 * constructor passes its id, buffer, protocol and template straight to the base class.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.BattleRoom.CM
{
	public class CM_CLASH_SCORE : ClientPacketImpl<CM_CLASH_SCORE_TEMPLATE>
	{
	
		//disable csharp warning
		#pragma warning disable
		
	 	public CM_CLASH_SCORE(PacketId packetId, ByteBuffer writeBuffer,  IProtocol protocol, CM_CLASH_SCORE_TEMPLATE packetTemplate) 
				: base(packetId, writeBuffer, protocol, packetTemplate) {
		}
		
		protected override void writeMe(CM_CLASH_SCORE_TEMPLATE packetTemplate) {
		
				writeInt(packetTemplate.Score);
		
			
		}
	}
}

/*
 * Client packet that sends an App Store transaction id and its receipt data to the server. The
 * template holds the two strings, and writeMe writes them as two strings in a fixed order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Purchase.ItunesConnect.CM
{
	public class CM_ITUNES_VERIFY_TRANSACTION : ClientPacketImpl<CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE>
	{
		public CM_ITUNES_VERIFY_TRANSACTION(PacketId packetId, 
		                                    ByteBuffer writeBuffer, 
		                                    IProtocol protocol, 
		                                    CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE packetTemplate) 
			: base(packetId, writeBuffer, protocol, packetTemplate)
		{
		}

		protected override void writeMe(CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE packetTemplate)
		{
			// The id is written first and the receipt second; the reader on the other end must use
			// the same order.
			writeString(packetTemplate.transactionId);
			writeString(packetTemplate.receiptData);
		}
	}
	
	public class CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE : IClientPacketTemplate {
		public string transactionId;
		public string receiptData;
		
		public CM_ITUNES_VERIFY_TRANSACTION_TEMPLATE(string transactionId, string receiptData) {
			this.transactionId = transactionId;
			this.receiptData = receiptData;
		}
	}	
}

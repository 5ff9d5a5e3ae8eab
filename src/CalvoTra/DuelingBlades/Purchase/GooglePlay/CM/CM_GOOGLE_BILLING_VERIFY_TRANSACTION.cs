/*
 * Serializes a Google Play purchase's signed data and signature into a client packet. The template
 * holds both strings, and writeMe writes them to the packet's buffer.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.DuelingBlades.Purchase.GooglePlay.CM{
	/// <summary>
	/// Handles Google Play purchase verification.
	/// </summary>
	public class CM_GOOGLE_BILLING_VERIFY_TRANSACTION : ClientPacketImpl<CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE> {

		public CM_GOOGLE_BILLING_VERIFY_TRANSACTION(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE packetTemplate): base(packetId, writeBuffer, protocol, packetTemplate){}

		/// <summary>
		/// signedData is written before signature. Swapping these lines changes the field order on
		/// the wire and breaks any reader that expects signedData first.
		/// </summary>
		protected override void writeMe(CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE packetTemplate) {
			writeString(packetTemplate.signedData);
			writeString(packetTemplate.signature);
		}
	} // class CM_GOOGLE_BILLING_VERIFY_TRANSACTION

	/// <summary>
	/// Template for the google play purchase verification request.
	/// </summary>
	public class CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE : IClientPacketTemplate {

		public string signedData;
		public string signature;

		public CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE(string signedData, string signature) {
			this.signedData = signedData;
			this.signature = signature;
		}

	} // class CM_GOOGLE_BILLING_VERIFY_TRANSACTION_TEMPLATE
}

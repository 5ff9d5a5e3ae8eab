/*
 * Parses a server packet holding a request token and a signature, each read as a string from the
 * buffer given to the base constructor.
 */
using System;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using Ionic.Zip;

namespace CalvoTra.Duelingblades.Skills.SM {
	public class SM_FRIENDSTER_PURCHASE_INFO : ServerPacketImpl {
		public String requestToken;
		public String signature;
		
		public SM_FRIENDSTER_PURCHASE_INFO(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer) {
		}

		public override void readPacket() {
			// Reads must follow wire order, token before signature.
			this.requestToken = readString();
			this.signature = readString();
		}
	
	}
}

using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
 
namespace CalvoTra.DuelingBlades.Diamonds.SM
{
	/// <summary>
	/// This result is given after trying to buy a commodity with diamonds. If this result is not
	/// of value BuyWithDiamondsResult.SUCCESS, client knows that the purchase has failed and
	/// he probably needs to retry the purchase (or perhaps alert the user about the failure).</summary>
	public class SM_BUY_WITH_DIAMONDS_RESULT : ServerPacketImpl
	{
		public string CommodityId;
		public BuyWithDiamondsResult BuyWithDiamondsResult;

		public SM_BUY_WITH_DIAMONDS_RESULT( IConnection connection, IProtocol protocol, ByteBuffer readBuffer ) : 
				base( connection, protocol, readBuffer )
		{
		}
		
		public override void readPacket()
		{
			// The server writes the commodity id first and then the result, and these reads must
			// follow that order or every later field decodes wrongly.
			CommodityId = readString();
			this.BuyWithDiamondsResult = (BuyWithDiamondsResult) readEnum( typeof( BuyWithDiamondsResult ) );
		}
	}
}

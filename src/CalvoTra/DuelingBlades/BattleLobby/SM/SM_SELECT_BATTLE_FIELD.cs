/*
 * Decodes a server packet naming the chosen battle field, whose id readPacket reads as one byte.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.BattleLobby;
using CalvoTra.DuelingBlades.BattleLobby.CM;
using CalvoTra.Duelingblades.BattleLobby.SM;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_SELECT_BATTLE_FIELD : ServerPacketImpl
	{
		public byte BattleFieldId;

		public SM_SELECT_BATTLE_FIELD (IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
		{
		}

		public override void readPacket ()
		{
			// A byte id limits the battle field to 256 values, 0 to 255.
			BattleFieldId = readByte ();
		}
	}
}

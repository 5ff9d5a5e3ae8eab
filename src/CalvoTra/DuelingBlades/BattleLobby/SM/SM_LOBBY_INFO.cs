/*
 * Reads the lobby-info packet: field id, a load flag, a count-prefixed list of member infos and a
 * reward modifier. The reads must stay in this order, since they follow the byte layout of the
 * buffer.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
	public class SM_LOBBY_INFO : ServerPacketImpl
	{
		public byte BattleFieldId;
		public bool LoadLobbyLevel;
		public List<BattleLobbyMemberInfo> BattleRoomMemberInfos;
		public float RewardModifier;

		public SM_LOBBY_INFO(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : 
			base(connection, protocol, readBuffer)
		{
			BattleRoomMemberInfos = new List<BattleLobbyMemberInfo>();
		}

		public override void readPacket()
		{
			BattleFieldId = readByte();
			LoadLobbyLevel = readBool();
			// The count drives the loop: 2 reads two member infos, and 0 or a negative value reads
			// none before the float.
			short amount = readShort();

			while(amount-- > 0)
			{
				BattleLobbyMemberInfo info = readPacketData<BattleLobbyMemberInfo>();
				BattleRoomMemberInfos.Add(info);
			}
			RewardModifier = readFloat();
		}
	}
}

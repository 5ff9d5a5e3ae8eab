/*
 * Reads the server's character list: a short count, then that many character records. Each record
 * is decoded with readPacketData and appended to Characters, which the constructor creates empty
 * so it is never null.
 */
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;
using System.Collections.Generic;
using UnityEngine;
using CharacterInfo = CalvoTra.DuelingBlades.Player.PacketData.CharacterInfo;

namespace CalvoTra.DuelingBlades.StartupPage.SM
{
	public class SM_CHARACTER_LIST : ServerPacketImpl
	{
		public List<CharacterInfo> Characters;
		
		public SM_CHARACTER_LIST(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
			: base(connection, protocol, readBuffer)
		{
			Characters = new List<CharacterInfo>();
		}
		
		public override void readPacket()
		{
			short charactersReading = readShort();
			Debug.Log("Reading characters: " + charactersReading);
			// The pre-decrement runs the body exactly count times: a count of 3 reads with 2, 1
			// and 0, then stops at -1. A zero or negative count reads nothing.
			while (--charactersReading >= 0)
			{
				var characterInfo = readPacketData<CharacterInfo>();
				Characters.Add(characterInfo);
				Debug.Log("Loaded character: " + characterInfo.Name);
			}
		}
		
	}
}

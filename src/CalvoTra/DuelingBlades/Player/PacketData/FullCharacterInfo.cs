/*
 * Extends the character summary with the owner-only data: exp, AP, gold, diamonds, slot machine
 * spins, skill equip level, AP replenish time, battle stats and settings.
 */
using System;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Player.PacketData
{
	public class FullCharacterInfo : CharacterInfo
	{
		public int Exp;
		public int Ap;
		public int Gold;
		public int Diamonds;
		public int SlotMachineSpins;
		public byte SkillEquipLevel;
		public long LastApReplenishTime;
		public BattleStatsPacketData BattleStatsPacketData;
		public CharacterSettingData[] Settings;
		
		public FullCharacterInfo ()
		{
		}
		
		public override void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Reads these fields first, then calls base.readMe. The full layout on the wire is: five
		/// ints, one byte, one long, the battle stats block, a short settings count with its
		/// entries, the CharacterInfo block, and finally name and gender. Each field must stay in
		/// this position for reading to line up.
		/// </summary>
		public override void readMe(IProtocol protocol, ByteBuffer readBuffer)
		{
			Exp = protocol.readInt(readBuffer);
			Ap = protocol.readInt(readBuffer);
			Gold = protocol.readInt(readBuffer);
			Diamonds = protocol.readInt(readBuffer);
			SlotMachineSpins = protocol.readInt(readBuffer);
			SkillEquipLevel = protocol.readByte(readBuffer);
			LastApReplenishTime = protocol.readLong(readBuffer);
			BattleStatsPacketData = protocol.readPacketData<BattleStatsPacketData>(readBuffer);
			
			// Uses the same scheme as CharacterInfo: a short count followed by that many
			// CharacterSettingData blocks. A count of 0 leaves an empty array.
			short settingsCount = protocol.readShort(readBuffer);
			Settings = new CharacterSettingData[settingsCount];
			
			for (int i = 0; i < settingsCount; i++) 
			{
				Settings[i] = protocol.readPacketData<CharacterSettingData>(readBuffer);
			}
			
			base.readMe(protocol, readBuffer);
		}	
	}
}

/*
 * Reads an opponent's summary with the ids of the opponent's equipped skills in front of the
 * CharacterInfo fields. It is receive-only.
 */
using System;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Player.PacketData
{
public class OpponentCharacterInfo : CharacterInfo
{
	public int[] EquippedSkillIds;
	
	public OpponentCharacterInfo()
	{
	}
	
	public override void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
	{
		throw new System.NotSupportedException();
	}
	
	public override void readMe(IProtocol protocol, ByteBuffer readBuffer)
	{
		// The skill list comes first on the wire: a short count, then that many ints. For example,
		// a count of 3 reads 3 ints before base.readMe starts on the PlayerId.
		short equippedSkillCount = protocol.readShort(readBuffer);
		EquippedSkillIds = new int[equippedSkillCount];
		
		for (int i = 0; i < equippedSkillCount; i++) 
		{
			EquippedSkillIds[i] = protocol.readInt(readBuffer);
		}

		base.readMe(protocol, readBuffer);
	}
	
	public override string ToString ()
	{
		// Reports only how many skills are equipped. The count comes from the array filled by
		// readMe.
		return base.ToString() + " equippedSkillCount=" + EquippedSkillIds.Length;
	}
}
}

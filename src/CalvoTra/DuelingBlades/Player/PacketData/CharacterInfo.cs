/*
 * Reads a character summary: id, class, level, battle points and equipped item templates, followed
 * by the name and gender from BaseCharacterInfo. Writing is not supported.
 */
using System;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Player.PacketData
{
public class CharacterInfo : BaseCharacterInfo
{
	public PlayerId PlayerId;
	public byte Level;
	public PlayerClass PlayerClass;
	public int BattlePoints;
	public EquippedTemplateInfo[] EquippedTemplateInfo;
	
	public CharacterInfo() 
	{
	}
	
	public override void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
	{
		throw new System.NotSupportedException();
	}
	
	/// <summary>
	/// Reads in this order: PlayerId block, class enum, level byte, battle points int, a short slot
	/// count with that many EquippedTemplateInfo blocks, then base.readMe. For example, a count of
	/// 2 reads two template blocks before the name.
	/// </summary>
	public override void readMe(IProtocol protocol, ByteBuffer readBuffer)
	{
		PlayerId = protocol.readPacketData<PlayerId>(readBuffer);
		PlayerClass = (PlayerClass) protocol.readEnum(readBuffer, typeof(PlayerClass));
		Level = protocol.readByte(readBuffer);
		BattlePoints = protocol.readInt(readBuffer);
		
		// The count is a signed short. A count of 0 gives an empty array, not null.
		short equipSlotsCount = protocol.readShort(readBuffer);
		EquippedTemplateInfo = new EquippedTemplateInfo[equipSlotsCount];
		
		for (int i = 0; i < equipSlotsCount; i++) 
		{
			EquippedTemplateInfo[i] = protocol.readPacketData<EquippedTemplateInfo>(readBuffer);
		}
		
		base.readMe(protocol, readBuffer);
	}
	
	public override string ToString()
	{
		return "id: " + PlayerId + " lvl: " + Level +" PlayerClass: " + PlayerClass + " name: " + Name;
	}
}
}

/*
 * Carries a character's name and gender flag as packet data. The string is written before the
 * bool, and readMe reads them back in that same order.
 */
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.Skills.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Player.PacketData
{
public class BaseCharacterInfo : IPacketData
{
	public string Name;
	public bool IsMale;
	
	public BaseCharacterInfo ()
	{
	}
	
	public BaseCharacterInfo(string name, bool isMale) 
	{
		this.Name = name;
		this.IsMale = isMale;
	}
	
	public virtual void writeMe(IProtocol protocol, ByteBuffer writeBuffer)
	{
		protocol.writeString(writeBuffer, Name);
		protocol.writeBool(writeBuffer, IsMale);
	}
	
	/// <summary>
	/// Derived packets call this after reading their own fields. In those packets, the name and
	/// gender are the last values in the buffer.
	/// </summary>
	public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer)
	{
		Name = protocol.readString(readBuffer);
		IsMale = protocol.readBool(readBuffer);
	}
}
}

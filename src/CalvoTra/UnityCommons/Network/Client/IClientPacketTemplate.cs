namespace CalvoTra.UnityCommons.Network.Client
{
	/// <summary>
	/// The data of an outgoing packet; the client packet factory picks the packet class by the
	/// template's type.
	/// </summary>
	public interface IClientPacketTemplate
	{
	}
}

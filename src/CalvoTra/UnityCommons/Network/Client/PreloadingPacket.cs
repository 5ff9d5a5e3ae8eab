namespace CalvoTra.UnityCommons.Network.Client
{
	/// <summary>
	/// Marks a client packet that may be sent before the client is fully loaded; the others wait
	/// for NotifyClientFullyLoaded.
	/// </summary>
	public interface PreloadingPacket
	{
	}
}

namespace CalvoTra.UnityCommons.Network.Server
{
	/// <summary>
	/// Marks a server packet that stays queued and is handled even after a disconnect.
	/// </summary>
	public interface ServerPacketForceHandleAfterDC
	{
	}
}

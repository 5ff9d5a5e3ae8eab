/*
 * Creates IConnection instances.
 */
namespace CalvoTra.UnityCommons.Network
{
	public interface IConnectionFactory
	{
		IConnection createConnection();
	}
}

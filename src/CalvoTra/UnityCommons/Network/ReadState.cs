/*
 * Marks whether reading is at its start or continuing.
 */
namespace CalvoTra.UnityCommons.Network
{
	public enum ReadState
	{
		Start,
		Continue
	}
}

/*
 * Lists the supported UI toolkits by name.
 */
namespace CalvoTra.UnityCommons.Util.Loading
{
	public enum UIType
	{
		UNITY,
		SCALEFORM,
		EZGUI,
		NGUI
	}
}

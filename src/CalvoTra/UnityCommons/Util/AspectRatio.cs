/*
 * Screen shapes, tall and wide, each with its ratio written in the name.
 */
namespace CalvoTra.UnityCommons.Util
{
	public enum AspectRatio
	{
		Tall2x3,
		Tall3x4,
		Tall9x16,
		Tall10x16,
		Wide3x2,
		Wide4x3,
		Wide16x9,
		Wide16x10,
		Tall3x5,
		Wide5x3
	}
}

/*
 * A window item that reports its size and draws at a position, returning a bool.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Window
{
	public interface WindowItem
	{
		float Width { get; }
		float Height { get; }
		bool Draw (float x, float y);
	}
}

/*
 * An item a slider can size by width and height and draw at a position.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Slider
{
	public interface SliderItem	
	{
		float Width { get; }
		float Height { get; }
		void Draw (float x, float y);
	}
}

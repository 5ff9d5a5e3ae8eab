/*
 * Names the popup sliders: sound effects volume and music volume.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options
{
	public enum SliderOptionType
	{
		SFX_VOLUME, MUSIC_VOLUME
	}

}

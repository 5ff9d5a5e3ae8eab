/*
 * Names the image slots a popup can fill; only the player picture.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options
{
	public enum ImageOptionType
	{
		PLAYER_PICTURE
	}

}

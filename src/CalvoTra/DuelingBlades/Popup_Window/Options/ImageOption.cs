/*
 * Popup option that pairs an ImageOptionType id with a texture wrapper. Both are fixed at
 * construction.
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options {

public class ImageOption:PopupOption {
	public readonly ImageOptionType Id;
	public readonly Texture2DWrapper TextureWrapper;
	
	public ImageOption(ImageOptionType id, Texture2DWrapper textureWrapper) {
		this.Id = id;
		this.TextureWrapper = textureWrapper;
	}
}
}

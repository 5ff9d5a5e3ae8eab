/*
 * Adapts a UITexture to Texture2DWrapper by reading and writing its material's main texture.
 */
using UnityEngine;

public class UITexture2DWrapper : Texture2DWrapper
{

    private readonly UITexture texture;

    public UITexture2DWrapper(UITexture texture)
    {
        this.texture = texture;
    }

    public override Texture Texture
    {
        get { return texture.material.mainTexture; }
        set
        {
            texture.material.mainTexture = value;
        }
    }
}

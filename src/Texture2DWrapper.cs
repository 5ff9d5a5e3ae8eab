using UnityEngine;

/// <summary>
/// Holds a texture that can be replaced later, e.g. by the image downloader once a picture has
/// arrived, while the holders keep the same wrapper.
/// </summary>
public class Texture2DWrapper
{
    public virtual Texture Texture { get; set; }
}

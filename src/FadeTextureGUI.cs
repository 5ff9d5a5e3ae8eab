/*
 * Draws a texture through a shared material after setting its _TintColor to white with the given
 * alpha, so the shader's use of that tint decides the image's opacity.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;

[Serializable]
[ExecuteInEditMode]
public partial class FadeTextureGUI : MonoBehaviour
{
    public Material fadeMaterial;

    public virtual void DrawFaded(
        Rect imageRect,
        Texture2D originalImage,
        float alpha
    )
    {
        Color fadeColorTint;
        fadeColorTint = new Color();
        fadeColorTint.r = 1;
        fadeColorTint.g = 1;
        fadeColorTint.b = 1;
        fadeColorTint.a = alpha;
        // The tint is written onto the shared material object, so it stays set for anything else
        // using fadeMaterial until the next call.
        fadeMaterial.SetColor("_TintColor", fadeColorTint);
        Graphics.DrawTexture(imageRect, originalImage, fadeMaterial);
    }

    public virtual new void Main()
    {
        
    }
}

/*
 * Draws a textured window frame around a given rectangle using immediate-mode GUI labels, so Draw
 * must be called from an OnGUI pass. The frame is laid out on a copy of the rectangle that is
 * scaled by frameScale about its centre. The optional background fill is drawn first, then the two
 * vertical and two horizontal edge strips, then the four corner images, so later pieces paint over
 * earlier ones. The offset and crop fields are fractions of the scaled size, not pixels.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;

[Serializable]
[ExecuteInEditMode]
public partial class WindowFrameGUI : MonoBehaviour
{
    /// <summary>
    /// When true, the background fill is skipped and only the edges and corners are drawn.
    /// </summary>
    public bool isFrameOnly = true;
    public Texture2D backgroundImage;
    public Texture2D edgeVerticalImage;
    public Texture2D edgeHorizontalImage;
    public Texture2D cornerImageTopLeft;
    public Texture2D cornerImageTopRight;
    public Texture2D cornerImageBottomLeft;
    public Texture2D cornerImageBottomRight;
    /// <summary>
    /// Corner placement as fractions of the scaled width and height. Each corner is centred
    /// horizontally on a point cornerXoffset in from its side, and its top (or bottom) edge sits
    /// cornerYoffset in from the top (or bottom).
    /// </summary>
    public float cornerXoffset = 0.03f;
    public float cornerYoffset = 0.048f;
    /// <summary>
    /// Fraction of the scaled length trimmed from each end of an edge strip so the strip stops
    /// short of the corners; X trims the horizontal strips and Y trims the vertical ones.
    /// </summary>
    public float edgeEndCropX = 0.01f;
    public float edgeEndCropY = 0.02f;
    /// <summary>
    /// Growth factor of the frame relative to the passed rectangle; 1.01 makes it 1% larger, split
    /// evenly between both sides.
    /// </summary>
    public float frameScale = 1.01f;

    public virtual void Draw(Rect rect_window)
    {
        GUIStyle labelStyle;
        // The background fills the unscaled rectangle, so when frameScale is above 1 the frame
        // overhangs it slightly.
        if (!isFrameOnly)
        {
            labelStyle = new GUIStyle();
            labelStyle.normal.background = backgroundImage;
            GUI.Label(rect_window, string.Empty, labelStyle);
        }

        float sWidth;
        float sHeight;
        float sPosX;
        float sPosY;
        Rect scaledRect;

        sWidth = (rect_window.width * frameScale);
        sHeight = (rect_window.height * frameScale);
        // Half of the growth is subtracted so the scaled rect stays centred. For example, a
        // 400x300 window at x=100 gives width 404, x 98 and height 303.
        sPosX = (rect_window.x - (sWidth - rect_window.width) / 2);
        sPosY = (rect_window.y - (sHeight - rect_window.height) / 2);
        scaledRect = new Rect(sPosX, sPosY, sWidth, sHeight);

        //draw vertical and horizontal edges
        GUIStyle edgeStyle;
        edgeStyle = new GUIStyle();

        //draw vertical edges
        edgeStyle.normal.background = edgeVerticalImage;
        float width;
        float height;
        float cropWidth;
        float cropHeight;
        float posX;
        float posY;

        // Vertical strips keep the texture's own pixel width and stretch to the scaled height
        // minus edgeEndCropY at each end. With height 303 and 0.02, a strip is 290.88 tall and
        // starts 6.06 below the top.
        width = edgeVerticalImage.width;
        height = scaledRect.height;
        
        cropWidth = width;
        cropHeight = (height - 2 * height * edgeEndCropY);
        
        posX = scaledRect.x;
        posY = scaledRect.y + height * edgeEndCropY;
        
        GUI.Label(new Rect(posX, posY, cropWidth, cropHeight), string.Empty, edgeStyle);
        
        // The right strip is placed so that its right side meets the scaled rect's right edge.
        posX = scaledRect.x + scaledRect.width - width;
        GUI.Label(new Rect(posX, posY, cropWidth, cropHeight), string.Empty, edgeStyle);

        //draw horizontal edges
        edgeStyle.normal.background = edgeHorizontalImage;
        // Horizontal strips mirror the vertical ones: they keep the native texture height and take
        // the scaled width trimmed by edgeEndCropX at both ends.
        width = scaledRect.width;
        height = edgeHorizontalImage.height;
        
        cropWidth = (width - 2 * width * edgeEndCropX);
        cropHeight = height;
        
        posX = scaledRect.x + width * edgeEndCropX;
        posY = scaledRect.y;
        GUI.Label(new Rect(posX, posY, cropWidth, cropHeight), string.Empty, edgeStyle);

        // The bottom strip's lower side is aligned with the scaled rect's bottom.
        posY = scaledRect.y + scaledRect.height - height;
        GUI.Label(new Rect(posX, posY, cropWidth, cropHeight), string.Empty, edgeStyle);

        //draw corners
        float corner_width;
        float corner_height;
        float corner_posX;
        float corner_posY;
        // One style is reused for all four corners, with its background swapped before each label;
        // this works because GUI.Label draws immediately.
        GUIStyle cornerStyle = new GUIStyle();

        //top left
        cornerStyle.normal.background = cornerImageTopLeft;
        // Corners are drawn at the texture's pixel size and are not scaled with the window.
        corner_width = cornerStyle.normal.background.width;
        corner_height = cornerStyle.normal.background.height;
        // Example: a scaled width of 404 and cornerXoffset 0.03 put the corner's centre 12.12 px
        // in from the left, so a 32 px wide image starts 3.88 px outside the left edge.
        corner_posX = scaledRect.x + scaledRect.width * cornerXoffset - corner_width / 2;
        corner_posY = scaledRect.y + scaledRect.height * cornerYoffset;
        
        GUI.Label(
            new Rect(corner_posX, corner_posY, corner_width, corner_height),
            string.Empty, 
            cornerStyle
            );

        //top right
        cornerStyle.normal.background = cornerImageTopRight;
        corner_width = cornerStyle.normal.background.width;
        corner_height = cornerStyle.normal.background.height;
        corner_posX = scaledRect.x + scaledRect.width - scaledRect.width * cornerXoffset - corner_width / 2;
        corner_posY = scaledRect.y + scaledRect.height * cornerYoffset;

        GUI.Label(
            new Rect(corner_posX, corner_posY, corner_width, corner_height),
            string.Empty,
            cornerStyle
            );

        //bottom right
        cornerStyle.normal.background = cornerImageBottomRight;
        corner_width = cornerStyle.normal.background.width;
        corner_height = cornerStyle.normal.background.height;
        corner_posX = scaledRect.x + scaledRect.width - scaledRect.width * cornerXoffset - corner_width / 2;
        // Bottom corners are raised by their own height so that their lower side sits
        // cornerYoffset above the bottom.
        corner_posY = scaledRect.y + scaledRect.height - scaledRect.height * cornerYoffset - corner_height;
        
        GUI.Label(
            new Rect(corner_posX, corner_posY, corner_width, corner_height),
            string.Empty, 
            cornerStyle
            );

        //bottom left
        cornerStyle.normal.background = cornerImageBottomLeft;
        corner_width = cornerStyle.normal.background.width;
        corner_height = cornerStyle.normal.background.height;
        corner_posX = scaledRect.x + scaledRect.width * cornerXoffset - corner_width / 2;
        corner_posY = scaledRect.y + scaledRect.height - scaledRect.height * cornerYoffset - corner_height;
        
        GUI.Label(
            new Rect(corner_posX, corner_posY, corner_width, corner_height),
            string.Empty, 
            cornerStyle
            );
    }

    public virtual new void Main()
    {
    }
}

/*
 * Draws a decorative window frame around a given rectangle using immediate-mode GUI labels. The
 * parts are an optional background fill, a frame rectangle scaled about the window's center, two
 * vertical and two horizontal edge strips trimmed at their ends, and up to four corner images laid
 * over the frame's corners. Every part is a GUI.Label with an empty string whose style background
 * is the texture, so Draw must be called from GUI code.
 */
#region

using System;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

[ExecuteInEditMode]
public class WindowFrameGUI : MonoBehaviour
{
    //Public Data
    //Background Image
    public Texture2D backgroundImage;
    //Frame Image
    public Texture2D edgeVerticalImage;
    public Texture2D edgeHorizontalImage;
    public Texture2D cornerImageTopLeft;
    public Texture2D cornerImageTopRight;
    public Texture2D cornerImageBottomLeft;
    public Texture2D cornerImageBottomRight;
    //Flag to tell if frame or the whole window
    public bool isFrameOnly = true;

    /// <summary>
    /// Corner shift fractions: X is a share of the corner's width moved inward, and Y a share of
    /// its height moved vertically. The negative default moves top corners up and bottom corners
    /// down.
    /// </summary>
    public float cornerXoffset = 0.07f;
    public float cornerYoffset = -0.015f;
    /// <summary>
    /// Fractions of the frame's height or width trimmed from each end of the edge strips.
    /// </summary>
    public float edgeEndCropX = 0.02f;
    public float edgeEndCropY = 0.02f;
    public float frameScale = 1.02f;

    public void Draw(Rect rect_window)
    {
        //Draw background
        if (!isFrameOnly)
        {
            var backgroundStyle = new GUIStyle();
            backgroundStyle.normal.background = backgroundImage;
            GUI.Label(rect_window, string.Empty, backgroundStyle);
        }

        //Scaled frame size  
        var rectFrameWidth = rect_window.width * frameScale;
        var rectFrameHeight = rect_window.height * frameScale;

        // Centers the scaled frame on the window: a 100 by 50 window at (10, 10) with scale 1.02
        // gives a 102 by 51 frame at (9, 9.5).
        var rectFrameX = rect_window.x - (rectFrameWidth - rect_window.width) / 2;
        var rectFrameY = rect_window.y - (rectFrameHeight - rect_window.height) / 2;

        var frame_scaled = new Rect(rectFrameX, rectFrameY, rectFrameWidth, rectFrameHeight);

        //Draw edge
        var edgestyleVertical = new GUIStyle();
        edgestyleVertical.normal.background = edgeVerticalImage;

        //Vertical edge left
        float rectWidth = edgeVerticalImage.width,
            rectHeight = frame_scaled.height,
            width = rectWidth,
            height = rectHeight - 2*rectHeight*edgeEndCropY,
            posX = frame_scaled.x,
            posY = frame_scaled.y + rectHeight*edgeEndCropX;


        // Vertical strips keep the texture's own width; with the default crops, a 51-high frame
        // gives strips 51 × 0.96 = 48.96 high, starting 1.02 below the top.
        GUI.Label(new Rect(posX, posY, width, height), string.Empty, edgestyleVertical);
        //Vertical edge right
        posX = frame_scaled.x + frame_scaled.width - rectWidth;
        GUI.Label(new Rect(posX, posY, width, height), string.Empty, edgestyleVertical);

        var edgestyleHorizontal = new GUIStyle();
        edgestyleHorizontal.normal.background = edgeHorizontalImage;
        //Horizontal edge top
        rectWidth = frame_scaled.width;
        rectHeight = edgeHorizontalImage.height;
        // Horizontal strips keep the texture's own height; a 102-wide frame gives strips 97.92
        // wide, starting 2.04 right of the left edge, at both top and bottom.
        width = rectWidth - 2*rectWidth*edgeEndCropX;
        height = rectHeight;
        posX = frame_scaled.x + rectWidth*edgeEndCropX;
        posY = frame_scaled.y;
        GUI.Label(new Rect(posX, posY, width, height), string.Empty, edgestyleHorizontal);
        //Horizontal edge bottom
        posY = frame_scaled.y + frame_scaled.height - rectHeight;
        GUI.Label(new Rect(posX, posY, width, height), string.Empty, edgestyleHorizontal);

        //Draw corner
        float rectXoffset, rectYoffset, rectX, rectY;

        // One style is reused for all four corners by swapping its background, and each corner is
        // skipped when its texture is null.
        var cornerStyle = new GUIStyle();
        if (cornerImageTopLeft != null)
        {
            //Top left
            cornerStyle.normal.background = cornerImageTopLeft;
            rectWidth = cornerStyle.normal.background.width;
            rectHeight = cornerStyle.normal.background.height;
            rectXoffset = rectWidth*cornerXoffset;
            rectYoffset = rectHeight*cornerYoffset;
            // The corner is centered on the frame's left edge and nudged inward: a 40 by 40 corner
            // on the frame above lands at x = 9 + 2.8 - 20 = -8.2 and y = 9.5 - 0.6 = 8.9.
            posX = frame_scaled.x + rectXoffset - rectWidth/2;
            posY = frame_scaled.y + rectYoffset;
            GUI.Label(new Rect(posX, posY, rectWidth, rectHeight), string.Empty, cornerStyle);
        }

        if (cornerImageTopRight != null)
        {
            //Top right
            cornerStyle.normal.background = cornerImageTopRight;
            rectWidth = cornerStyle.normal.background.width;
            rectHeight = cornerStyle.normal.background.height;
            rectXoffset = rectWidth*cornerXoffset;
            rectYoffset = rectHeight*cornerYoffset;
            // Mirrors the left side: the corner is centered on the right edge and nudged left by
            // the same fraction.
            posX = frame_scaled.x + frame_scaled.width - rectXoffset - rectWidth/2;
            posY = frame_scaled.y + rectYoffset;
            GUI.Label(new Rect(posX, posY, rectWidth, rectHeight), string.Empty, cornerStyle);
        }

        if (cornerImageBottomRight != null)
        {
            //Bottom right
            cornerStyle.normal.background = cornerImageBottomRight;
            rectWidth = cornerStyle.normal.background.width;
            rectHeight = cornerStyle.normal.background.height;
            rectXoffset = rectWidth*cornerXoffset;
            rectYoffset = rectHeight*cornerYoffset;
            posX = frame_scaled.x + frame_scaled.width - rectXoffset - rectWidth/2;
            // Bottom corners align their lower side with the frame bottom, offset by the Y
            // fraction, so a negative fraction pushes them down.
            posY = frame_scaled.y + frame_scaled.height - rectYoffset - rectHeight;
            GUI.Label(new Rect(posX, posY, rectWidth, rectHeight), string.Empty, cornerStyle);
        }
        if (cornerImageBottomLeft != null)
        {
            //Bottom left
            cornerStyle.normal.background = cornerImageBottomLeft;
            rectWidth = cornerStyle.normal.background.width;
            rectHeight = cornerStyle.normal.background.height;
            rectXoffset = rectWidth * cornerXoffset;
            rectYoffset = rectHeight * cornerYoffset;
            posX = frame_scaled.x + rectXoffset - rectWidth / 2;
            posY = frame_scaled.y + frame_scaled.height - rectYoffset - rectHeight;
            GUI.Label(new Rect(posX, posY, rectWidth, rectHeight), string.Empty, cornerStyle);
        }
    }
}

/*
 * Places and scales this object according to the screen's aspect ratio. Start divides screen width
 * by height, GetAspectRatio maps that value to one of the listed ratios, and UpdateAspectRatio
 * copies the matching entry from Settings onto the transform. SaveAspectRatio works the other way:
 * in edit mode it stores the transform's current values under CurrentAspectRatio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

[ExecuteInEditMode]
public class AspectRatioSettings : MonoBehaviour 
{
    [Serializable]
    public class AspectRatioSetting
    {
        public AspectRatio AspectRatio;
        public Vector3 Scale;
        public Vector3 Position;

        public AspectRatioSetting(AspectRatio ratio, Vector3 scale, Vector3 position){
            AspectRatio = ratio;
            Scale = scale;
            Position = position;
        }
    }

    // Supported aspect ratios
    private const float RATIO_3x4 = 0.75f;
    private const float RATIO_4x3 = 1.3333334f;
    private const float RATIO_3x2 = 1.5f;
    private const float RATIO_2x3 = 0.6666667f;
    private const float RATIO_16x9 = 1.7777778f;
    private const float RATIO_9x16 = 0.5625f;
    private const float RATIO_16x10 = 1.6f;
    private const float RATIO_10x16 = 0.625f;
    private const float RATIO_5x3 = 1.6666666f;
    private const float RATIO_3x5 = 0.6f;

    /// <summary>
    /// A measured ratio matches a constant when the absolute difference is below this value; for
    /// example, 1.63 is 0.03 from 1.6.
    /// </summary>
    private const float MAX_DIFFERENCE = 0.05f;

    public List<AspectRatioSetting> Settings;
    public AspectRatio CurrentAspectRatio;
    /// <summary>
    /// Holds the entry last applied by UpdateAspectRatio, or null when Settings has no entry for
    /// the detected ratio.
    /// </summary>
    private AspectRatioSetting CurrentSetting;
    public bool Save;

	void Start () 
    {
        // Both sides are cast to float so the division is not an integer division. For example,
        // 1920 by 1080 gives 1.7778, which is first within 0.05 of RATIO_16x9 and so selects
        // Wide16x9.
        UpdateAspectRatio(GetAspectRatio((float)Screen.width / (float)Screen.height));
	}

    /// <summary>
    /// Overwrites the first entry for CurrentAspectRatio or adds a new one. It stores world
    /// position and local scale, the same pair that UpdateAspectRatio writes back.
    /// </summary>
    private void SaveAspectRatio()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            AspectRatioSetting existingSetting = Settings.FirstOrDefault(s => s.AspectRatio == CurrentAspectRatio);
            if (existingSetting == null)
            {
                Settings.Add(new AspectRatioSetting(CurrentAspectRatio, gameObject.transform.localScale, gameObject.transform.position));
            }
            else
            {
                existingSetting.Position = gameObject.transform.position;
                existingSetting.Scale = gameObject.transform.localScale;
            }
        }
        else
        {
            Debug.LogError("Failed to save aspect ratio - must be in editor and not in play mode");
        }
    }

    /// <summary>
    /// When no entry matches, the transform is left unchanged.
    /// </summary>
    private void UpdateAspectRatio(AspectRatio aspectRatio)
    {
        CurrentSetting = GetSetting(aspectRatio);
        if (CurrentSetting != null)
        {
            gameObject.transform.position = CurrentSetting.Position;
            gameObject.transform.localScale = CurrentSetting.Scale;
        }
    }

    /// <summary>
    /// Tests the constants in a fixed order and returns the first one within MAX_DIFFERENCE. The
    /// order decides overlaps: 1.63 is close to both 1.6 and 1.6667, but 16:10 is tested first, so
    /// the result is Wide16x10. With no match, edit mode logs an error and returns the Wide16x10
    /// default. Play mode returns Wide16x9 above 16:9, Tall9x16 below 9:16, and Wide16x10 for
    /// anything in between.
    /// </summary>
    private AspectRatio GetAspectRatio(float aspectRatioToFind)
    {
        AspectRatio currentAspectRatio = AspectRatio.Wide16x10;
        if (Math.Abs(aspectRatioToFind - RATIO_10x16) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Tall10x16;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_16x10) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Wide16x10;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_5x3) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Wide5x3;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_3x5) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Tall3x5;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_16x9) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Wide16x9;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_9x16) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Tall9x16;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_2x3) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Tall2x3;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_3x2) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Wide3x2;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_3x4) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Tall3x4;
        }
        else if (Math.Abs(aspectRatioToFind - RATIO_4x3) < MAX_DIFFERENCE)
        {
            currentAspectRatio = AspectRatio.Wide4x3;
        }
        else if (!Application.isPlaying)
        {
            Debug.LogError("Unsupported aspect ratio: " + aspectRatioToFind + " Add support for it!");
        }
        else if (aspectRatioToFind > RATIO_16x9)
        {
            currentAspectRatio = AspectRatio.Wide16x9;
        }
        else if (aspectRatioToFind < RATIO_9x16)
        {
            currentAspectRatio = AspectRatio.Tall9x16;
        }
        return currentAspectRatio;
    }

    /// <summary>
    /// Returns the first entry with the given ratio, or null when Settings is null or holds none;
    /// later duplicates are never reached.
    /// </summary>
    private AspectRatioSetting GetSetting(AspectRatio aspectRatio)
    {
        AspectRatioSetting setting = null;
        if (Settings != null)
        {
            foreach (var s in Settings)
            {
                if (s.AspectRatio == aspectRatio)
                {
                    setting = s;
                    break;
                }
            }
        }
        return setting;
    }
}

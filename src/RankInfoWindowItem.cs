/*
 * Draws one ranking row as an immediate-mode GUI item with a fixed size of 320 by 15. Draw picks
 * the highlight and label styles depending on whether the row is the viewer's own, then places
 * five labels at fixed horizontal offsets. The highlight texture is loaded once, as a static
 * field, and shared by all instances.
 */
using CalvoTra.DuelingBlades.Rank.PacketData;
using CalvoTra.UnityCommons.Util.Window;
using UnityEngine;

public class RankInfoWindowItem : WindowItem
{
    private readonly TopRankInfo topRankInfo;
    private readonly bool isSelfInfo;
    private static readonly Texture2D SelfBackgroundRowTexture = (Texture2D)Resources.Load("Textures/Menu/HeadQuarters/menu_blue_hilite", typeof(Texture2D));
    private static readonly float WIDTH = 320;
    private static readonly float HEIGHT = 15;
    private static readonly float SELF_IMAGE_OFFSET = 0;
    private static readonly float NAME_TEXT_OFFSET = 48f;
    private static readonly float BP_TEXT_OFFSET = 30;
    private static readonly float LEVEL_TEXT_OFFSET = 88;
    private static readonly float WIN_TEXT_OFFSET = 133;

    public RankInfoWindowItem(TopRankInfo topRankInfo, bool isSelfInfo)
    {
        this.topRankInfo = topRankInfo;
        this.isSelfInfo = isSelfInfo;
    }

    public float Width
    {
        get
        {
            return WIDTH;
        }
    }

    public float Height
    {
        get
        {
            return HEIGHT;
        }
    }

    public bool Draw(float x, float y)
    {
        GUIStyle style;
        GUIStyle leftStyle;

        if (isSelfInfo)
        {
            // The highlight is drawn before the labels so the text sits on top of it. Its width is
            // half a unit narrower than the row.
            GUI.DrawTexture(new Rect(x + SELF_IMAGE_OFFSET, y, WIDTH - 0.5f, HEIGHT), SelfBackgroundRowTexture);
            style = GUI.skin.GetStyle("SELF_RANK_INFO_TEXT");
            leftStyle = GUI.skin.GetStyle("SELF_RANK_INFO_LEFT_TEXT");
        }
        else
        {
            style = GUI.skin.GetStyle("RANK_INFO_TEXT");
            leftStyle = GUI.skin.GetStyle("RANK_INFO_LEFT_TEXT");
        }

        // Every label rect is the full row width starting at its own offset, so where the text
        // lands depends on the offset and the style's alignment. A rank of 0 is shown as "-".
        GUI.Label(new Rect(x, y, WIDTH, HEIGHT), topRankInfo.Rank == 0 ? "-" : topRankInfo.Rank.ToString(), leftStyle);
        GUI.Label(new Rect(x + NAME_TEXT_OFFSET, y, WIDTH, HEIGHT), topRankInfo.Name, leftStyle);
        GUI.Label(new Rect(x + BP_TEXT_OFFSET, y, WIDTH, HEIGHT), topRankInfo.Bp.ToString(), style);
        GUI.Label(new Rect(x + LEVEL_TEXT_OFFSET, y, WIDTH, HEIGHT), topRankInfo.Level.ToString(), style);
        // A win percentage of 0 is shown as "-", not "0".
        GUI.Label(new Rect(x + WIN_TEXT_OFFSET, y, WIDTH, HEIGHT), topRankInfo.WinPercentage == 0 ? "-" : topRankInfo.WinPercentage.ToString(), style);

        // Returns false on every call, whatever the row contains.
        return false;
    }
}

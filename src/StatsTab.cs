/*
 * Draws the inn stats tab with Unity's immediate-mode GUI as three framed panels inside
 * WholeWindowBounds: base stats, battle stats and rank. Layout rects, captions and style names are
 * serialized fields. The numbers come from Values, which this class only reads. Each row draws a
 * caption label and a value label into the same rect, and the style decides the alignment so the
 * two do not overlap. Draw has to be called during OnGUI, like any GUI call.
 */
using System;
using UnityEngine;

public class StatsTab : MonoBehaviour
{
    /// <summary>
    /// Outer group rect. Panel positions are relative to it, and row rects are relative to their
    /// panel.
    /// </summary>
    public Rect WholeWindowBounds;

    public WindowFrameGUI InnerWindowGUI;

    public PlayerAvatarWindowGroup PlayerAvatarWindow;
    public BaseStatsWindowGroup BaseStatsWindow;
    public BattleStatsWindowGroup BattleStatsWindow;
    public TitleRankWindowGroup TitleRankWindow;
    public GUIStylesGroup GUIStyles;

    public ValuesGroup Values;

    /// <summary>
    /// Starts true; while it is true, both rank values show "Loading...".
    /// </summary>
    public bool LoadingRank = true;

    public void Draw()
    {
        // Nested groups shift coordinates, so every BeginGroup here needs its matching EndGroup.
        GUI.BeginGroup(WholeWindowBounds);
        DrawBaseStatsWindow();
        DrawBattleStatsWindow();
        DrawTitleRankWindow();
        GUI.EndGroup();
    }

    private void DrawBaseStatsWindow()
    {
        // The frame is drawn in the outer group's coordinates before the panel's own group starts.
        InnerWindowGUI.Draw(BaseStatsWindow.Position);
        GUI.BeginGroup(BaseStatsWindow.Position);
        // The caption and the value share one rect; left and right styles place them at opposite
        // edges.
        GUI.Label(BaseStatsWindow.StrengthPos, BaseStatsWindow.StrengthText, GUIStyles.StatNameLeft);
        GUI.Label(BaseStatsWindow.StrengthPos, Values.Strength.ToString(), GUIStyles.StatValueRight);
        GUI.Label(BaseStatsWindow.DefencePos, BaseStatsWindow.DefenceText, GUIStyles.StatNameLeft);
        GUI.Label(BaseStatsWindow.DefencePos, Values.Defense.ToString(), GUIStyles.StatValueRight);
        GUI.Label(BaseStatsWindow.AgilityPos, BaseStatsWindow.AgilityText, GUIStyles.StatNameLeft);
        GUI.Label(BaseStatsWindow.AgilityPos, Values.Agility.ToString(), GUIStyles.StatValueRight);
        GUI.Label(BaseStatsWindow.HpPos, BaseStatsWindow.HpText, GUIStyles.StatNameLeft);
        GUI.Label(BaseStatsWindow.HpPos, Values.Hp.ToString(), GUIStyles.StatValueRight);
        GUI.EndGroup();
    }

    private void DrawBattleStatsWindow()
    {
        InnerWindowGUI.Draw(BattleStatsWindow.Position);
        GUI.BeginGroup(BattleStatsWindow.Position);
        GUI.Label(BattleStatsWindow.WinsPos, BattleStatsWindow.WinsText, GUIStyles.StatNameLeft);
        GUI.Label(BattleStatsWindow.WinsPos, Values.Wins.ToString(), GUIStyles.StatValueRight);
        GUI.Label(BattleStatsWindow.LossesPos, BattleStatsWindow.LossesText, GUIStyles.StatNameLeft);
        GUI.Label(BattleStatsWindow.LossesPos, Values.Losses.ToString(), GUIStyles.StatValueRight);
        // The win percentage and streak rows use centered styles for both caption and value.
        GUI.Label(BattleStatsWindow.WinLossPos, BattleStatsWindow.WinsLossesText, GUIStyles.StatNameCenter);
        // An integer with a suffix, for example 67 becomes "67%".
        GUI.Label(BattleStatsWindow.WinLossPos, Values.WinsPercent + "%", GUIStyles.StatValueCenter);
        GUI.Label(BattleStatsWindow.LongestStreakPos, BattleStatsWindow.LongestStreakText, GUIStyles.StatNameCenter);
        GUI.Label(BattleStatsWindow.LongestStreakPos, Values.LongestStreak.ToString(), GUIStyles.StatValueCenter);
        GUI.EndGroup();
    }

    private void DrawTitleRankWindow()
    {
        InnerWindowGUI.Draw(TitleRankWindow.Position);
        GUI.BeginGroup(TitleRankWindow.Position);
        GUI.Label(TitleRankWindow.RankGlobalPos, TitleRankWindow.RankGlobalText, GUIStyles.StatNameLeft);
        GUI.Label(TitleRankWindow.RankGlobalPos, GetRankGlobal(), GUIStyles.StatValueRight);
        GUI.Label(TitleRankWindow.RankFriendsPos, TitleRankWindow.RankFriendsText, GUIStyles.StatNameLeft);
        GUI.Label(TitleRankWindow.RankFriendsPos, GetRankFriends(), GUIStyles.StatValueRight);
        GUI.EndGroup();
    }

    private string GetRankFriends()
    {
        if (LoadingRank)
        {
            return "Loading...";
        }
        // A friends rank of 0 shows as "----"; for example 3 shows as "3".
        return Values.RankFriends == 0 ? "----" : Values.RankFriends.ToString();
    }

    private string GetRankGlobal()
    {
        // The global rank has no placeholder, so 0 prints as "0".
        return LoadingRank ? "Loading..." : Values.RankGlobal.ToString();
    }

    [Serializable]
    public class PlayerAvatarWindowGroup
    {
        public Rect Position;
    }

    [Serializable]
    public class BaseStatsWindowGroup
    {
        public Rect Position;
        public Rect StrengthPos;
        public Rect DefencePos;
        public Rect AgilityPos;
        public Rect HpPos;
        public string StrengthText;
        public string DefenceText;
        public string AgilityText;
        public string HpText;
    }

    [Serializable]
    public class BattleStatsWindowGroup
    {
        public Rect Position;
        public Rect WinsPos;
        public Rect LossesPos;
        public Rect WinLossPos;
        public Rect LongestStreakPos;
        public string WinsText;
        public string LossesText;
        public string WinsLossesText;
        public string LongestStreakText;
    }

    [Serializable]
    public class TitleRankWindowGroup
    {
        public Rect Position;
        public Rect RankGlobalPos;
        public Rect RankFriendsPos;
        public Rect TitleLabelPos;
        public Rect TitleButtonPos;
        public string RankGlobalText;
        public string RankFriendsText;
        public string TitleLabelText;
    }

    [Serializable]
    public class GUIStylesGroup
    {
        /// <summary>
        /// Style names, which Unity looks up in the current GUI skin when passed to GUI.Label.
        /// </summary>
        public string StatNameLeft;
        public string StatNameCenter;
        public string StatValueRight;
        public string StatValueCenter;
        public string TitleButton;
    }

    [Serializable]
    public class ValuesGroup
    {
        public int Strength;
        public int Defense;
        public int Agility;
        public int Hp;
        public int Wins;
        public int Losses;
        public int WinsPercent;
        public int LongestStreak;
        /// <summary>
        /// Global rank is a long, unlike the int friends rank.
        /// </summary>
        public long RankGlobal;
        public int RankFriends;
    }
}

/*
 * Read-only flags for new content, per content kind and per menu item, plus an event for when they
 * change.
 */
using System;

namespace CalvoTra.DuelingBlades.NewContent
{
    public interface NewContentService
    {
        event Action OnNewContentChanged;

        bool IsAnyNewContent { get; }
        bool IsNewCp { get; }
        bool IsNewMission { get; }
        bool IsNewSkill { get; }

        bool IsCharacterMenuItemNew { get; }
        bool IsAlliesMenuItemNew { get; }
        bool IsTrainingMenuItemNew { get; }
        bool IsItemShopMenuItemNew { get; }
        bool IsRankingMenuItemNew { get; }
    }
}

/*
 * Holder for an unfilled or locked skill-bar slot at a given index. It uses EMPTY_ACTION_ID and a
 * shortcut with key 0, and it never reports itself enabled.
 */
using System;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using Object = System.Object;

namespace CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI {
    public class EmptyActionItemHolder : ActionItemHolder {
        public readonly int Index;
        public readonly bool Locked;

        public EmptyActionItemHolder(int index, bool locked) : base(ActionIds.EMPTY_ACTION_ID, new ShortcutEntry(String.Empty, 0), false, false) {
            Index = index;
            Locked = locked;
        }

        public override bool IsEnabled(GamePlayer gamePlayer) {
            return false;
        }
    }
}

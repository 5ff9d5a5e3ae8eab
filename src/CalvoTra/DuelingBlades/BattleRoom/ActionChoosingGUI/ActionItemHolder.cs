/*
 * Links one action id to its on-screen ActionItem. The holder subscribes to the item's chosen
 * event and re-raises it as OnActionChosed with the id. It also forwards enable, select,
 * transparency and visibility changes to the item. SetActionItem must run before any forwarding
 * call, and Cleanup removes the subscription again.
 */
using System;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using Object = System.Object;

namespace CalvoTra.DuelingBlades.BattleRoom.ActionChoosingGUI {
    public class ActionItemHolder {
        public delegate void ActionChosedEvent(int actionId);

        public readonly int actionId;
        public bool IsAction;
        public ShortcutEntry Shortcut;
        public bool ActionEnabled;

        protected ActionItem ActionItem;

        public ActionItemHolder(int actionId, ShortcutEntry shortcut, bool isAction, bool enabled) {
            this.actionId = actionId;
            Shortcut = shortcut;
            IsAction = isAction;
            ActionEnabled = enabled;
        }

        public event ActionChosedEvent OnActionChosed;

        /// <summary>
        /// Each call adds a subscription on the item it is given, but Cleanup removes it only from
        /// the item stored by the last call.
        /// </summary>
        public void SetActionItem(ActionItem ActionItemUnity) {
            ActionItem = ActionItemUnity;
            ActionItemUnity.OnActionChosed += OnActionChoosed;
        }

        public void SetEnabled(bool enabled)
        {
            ActionEnabled = enabled;
            ActionItem.SetActive(enabled);
        }

        private void OnActionChoosed() {
            if (OnActionChosed != null) {
                OnActionChosed(actionId);
            }
        }

        internal void SetTransparent(bool transparent) {
            ActionItem.SetTransparent(transparent);
        }

        internal void SetSelected(bool selected) {
            ActionItem.SetSelected(selected);
        }

        internal virtual void Show(bool show) {
            ActionItem.Show(show);
        }

        /// <summary>
        /// Every id above EMPTY_ACTION_ID counts as enabled, so the regular actions (-1 to -6) pass
        /// and the empty slot (-10) does not. Subclasses override this rule.
        /// </summary>
        public virtual bool IsEnabled(GamePlayer gamePlayer) {
            return actionId > ActionIds.EMPTY_ACTION_ID;
        }

        public void Cleanup() {
            ActionItem.Cleanup();
            ActionItem.OnActionChosed -= OnActionChoosed;
        }
    }
}

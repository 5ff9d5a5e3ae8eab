/*
 * An inventory item that starts an XP bonus effect through the item effects service when used and
 * then consumes one unit of its own stack.
 */
using CalvoTra.UnityCommons.Util;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace  CalvoTra.DuelingBlades.Items {

    ////////////////////////////////////////////////////////////////////////
    //
    // XpBonusItem
    //
    ////////////////////////////////////////////////////////////////////////
    public class XpBonusItem : ItemImpl<XpBonusItemTemplate> {

        private readonly ItemEffectsService itemEffectsService;

        ////////////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////////////
        public XpBonusItem(long uniqueId, int count, XpBonusItemTemplate itemTemplate, ItemEffectsService itemEffectsService)
                : base(uniqueId, count, itemTemplate) {
            this.itemEffectsService = itemEffectsService;
        }

        ////////////////////////////////////////////////////////////////////////
        // CanUseItem
        ////////////////////////////////////////////////////////////////////////
        override public bool CanUseItem(GamePlayer player) {
            // Use is allowed only while no XP bonus effect is active, so a second bonus cannot
            // start on top of a running one; the player argument is not consulted.
            return itemEffectsService.GetItemEffect(ItemType.XP_BONUS) == ItemEffect.NULL_EFFECT;
        }

        ////////////////////////////////////////////////////////////////////////
        // UseItem
        ////////////////////////////////////////////////////////////////////////
        override public void UseItem(GamePlayer gamePlayer) {
            // The effect is recorded with this item's template and the current epoch time in
            // milliseconds, and only then is one unit removed from the player's inventory.
            itemEffectsService.AddItemEffect(ItemTemplate, DateUtil.CurrentEpocTimeMillis());
            gamePlayer.PlayerInventory.RemoveItemAmount(this, 1);
        }
    }
}

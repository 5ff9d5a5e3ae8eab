/*
 * Loads inventory icons from Unity Resources. Equippable icons use a path built from slot, class,
 * gender and appearance element name; other items use a path derived from the name. Resources.Load
 * yields null for a missing path, so callers get a null texture rather than an error.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Util;
using UnityEngine;
using StringUtil = CalvoTra.UnityCommons.Util.StringUtil;

namespace CalvoTra.DuelingBlades.Items
{
    public class EquipIconHelper
    {
        /// <summary>
        /// Loaded once, when the class is first initialised.
        /// </summary>
        public static readonly Texture2D DimTexture =
            (Texture2D) Resources.Load("Textures/Menu/Inventory/dimmed_icon", typeof(Texture2D));

        public static Texture2D GetUITexture(EquipableItemTemplate equippableItemTemplate,
            AppearanceTemplate appearance)
        {
            return (Texture2D) Resources.Load(getUITextureLocation(equippableItemTemplate, appearance),
                typeof(Texture2D));
        }
        
        public static Texture2D GetUITexture(ItemTemplate itemTemplate)
        {
            return (Texture2D) Resources.Load(getUITextureLocation(itemTemplate),
                typeof(Texture2D));
        }

        private static string getUITextureLocation(EquipableItemTemplate equippableItemTemplate,
            AppearanceTemplate appearanceTemplate)
        {
            string uiTextureLocation = "Textures/Menu/Inventory/";
            uiTextureLocation += StringUtil.FormatFirstUpperCaseOnly(equippableItemTemplate.Slot.ToString());
            // Only WEAPON, TOP and PANTS add a class folder.
            switch (equippableItemTemplate.Slot)
            {
                case EquipSlot.WEAPON:
                case EquipSlot.TOP:
                case EquipSlot.PANTS:
                    uiTextureLocation += "/" + StringUtil.FormatFirstUpperCaseOnly(equippableItemTemplate.PlayerClass.ToString());
                    break;
            }

            // Every non-weapon slot adds a gender folder, which requires the appearance to be a
            // GenderAppearanceTemplate or the cast throws. So a TOP path is
            // slot/class/gender/element, a WEAPON path is slot/class/element, and other slots are
            // slot/gender/element.
            if (equippableItemTemplate.Slot != EquipSlot.WEAPON)
            {
                uiTextureLocation += "/" + StringUtil.FormatFirstUpperCaseOnly(((GenderAppearanceTemplate)appearanceTemplate).Gender.ToString());
            }
            
            uiTextureLocation += "/" + appearanceTemplate.ElementName;

            return uiTextureLocation;
        }
        
        private static string getUITextureLocation(ItemTemplate itemTemplate)
        {
            // Same name rule as InventoryItemSliderItem.GetIconName, but under an Items folder.
            string uiTextureLocation = "Textures/Menu/Inventory/Items/menu_item_";
            string nameToLower = itemTemplate.Name.ToLower();
            nameToLower = nameToLower.Replace(' ', '_');
            return uiTextureLocation + nameToLower;
        }
    }
}

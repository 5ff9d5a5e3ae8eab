/*
 * Draws one skill card in the inventory and lets it be dragged onto skill slots when allowed. Each
 * Draw asks the wrapped InventorySkillSliderItem for the requirement message, the equipped state
 * and usability, so the card follows changes without being rebuilt. The base is built with a count
 * of 1, but its Draw is not called here, so no count label appears.
 */
using CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using UnityEngine;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
    public class InventorySkillWindowItem : InventoryWindowItem, SkillDropItem
    {
        private static readonly int TEXT_DIMENSIONS = 10;
        private static readonly int EQUIPPED_TEXT_OFFSET_X = 11;
        private static readonly int EQUIPPED_TEXT_OFFSET_Y = 16;
        private static readonly int ICON_OFFSET_X = 12;
        private static readonly int ICON_OFFSET_Y = 10;

        private Rect dragIconInfo;
		private static readonly int SKILL_ITEM_COUNT = 1;
		private static readonly int SKILL_SQUARE_DIMENSION = 64; 

        private InventorySkillSliderItem inventorySkillSliderItem;

        public InventorySkillWindowItem(InventorySkillSliderItem inventorySkillSliderItem) : base(SKILL_ITEM_COUNT)
        {
            this.inventorySkillSliderItem = inventorySkillSliderItem;
        }

        public override bool Draw(float x, float y)
        {
            Rect titleRect = new Rect(x, y, Width, Height);
            GUI.Label(titleRect, Skill.Name, GUI.skin.customStyles[6]);

            GUIStyle tooltipStyle = GUI.skin.customStyles[9];
            string requirementMessage = inventorySkillSliderItem.GetRequirementMessage();
            
                // Stored for ItemInfo, which reports the icon's last drawn area; it is an empty
                // Rect before the first Draw.
                dragIconInfo = new Rect(x + ICON_OFFSET_X, y + ICON_OFFSET_Y, SKILL_SQUARE_DIMENSION, SKILL_SQUARE_DIMENSION);
                GUI.Label(dragIconInfo, new GUIContent(requirementMessage, TooltipFactory.CreateSkillTooltip(Skill)), tooltipStyle);

            
            // Equipped takes precedence, so an equipped skill shows "Equipped" even if it fails
            // the usability requirements.
            if (inventorySkillSliderItem.AlreadyEquipped())
            {
                GUI.Label(new Rect(x + EQUIPPED_TEXT_OFFSET_X, y + EQUIPPED_TEXT_OFFSET_Y, TEXT_DIMENSIONS, TEXT_DIMENSIONS),
                                   "Equipped", GUI.skin.customStyles[11]);
            }
            else if(!inventorySkillSliderItem.MeetsUsabilityRequirements())
            {
                GUI.Label(new Rect(x + ICON_OFFSET_X, y + ICON_OFFSET_Y, TEXT_DIMENSIONS, TEXT_DIMENSIONS),
                                   "Requires", GUI.skin.customStyles[11]);
            }
            

            return false;
        }

        public Skill Skill
        {
            get { return inventorySkillSliderItem.Skill; }
        }

        public override Rect ItemInfo
        {
            get 
            { 
                return dragIconInfo; 
            }
        }

        public override string GetIconName
        {
            get 
            { 
                // The name is appended unchanged, so a skill named "Fire Ball" gives
                // "skill_iconFire Ball".
                return "skill_icon" + Skill.Name;
            }
        }

        public override bool DragEnabled()
        {
            // Dragging is allowed only for skills that are usable and not yet equipped, which are
            // exactly the cases that show neither badge.
            return inventorySkillSliderItem.MeetsUsabilityRequirements() && !inventorySkillSliderItem.AlreadyEquipped();
        }
    }
}

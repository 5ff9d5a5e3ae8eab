/*
 * Wraps one skill slot so the drag system can treat it as a draggable image, a drop target and a
 * drop-to-void source, and delegates each action to an EquipSkillSlotHandler.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.GUIUtility.Drag;

namespace CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers
{
	public class EquipSkillSlotHandlerUnity : DragImageItem, DragItemInfo, DropItemHandler, DropToVoidHandler, SkillDropItem
	{
		private readonly Rect itemInfo;
		public EquipSkillSlotHandler EquipSkillSlotHandler;

		/// <summary>
		/// Shared placeholder with no handler and an all-zero rectangle. DragEnabled returns false
		/// for it, so it cannot be dragged.
		/// </summary>
		public static EquipSkillSlotHandlerUnity EMPTY_SLOT_HANDLER = new EquipSkillSlotHandlerUnity(null, new Rect()); 
		
		public EquipSkillSlotHandlerUnity(EquipSkillSlotHandler handler, Rect locationInfo)
		{
			this.EquipSkillSlotHandler = handler;
			itemInfo = locationInfo;
		}
		
		public Texture2D Texture 
		{
			get {
				return this.EquipSkillSlotHandler.SkillIcon;
			}
		}

		public bool DragEnabled ()
		{
			return this.EquipSkillSlotHandler == null ? false : this.EquipSkillSlotHandler.HasSkill ();
		}

		public Rect ItemInfo {
			get {
				return itemInfo;
			}
		}
	
		public bool HandleDroppedItem (DragItemInfo itemInfo)
		{
			bool result = false;
			// Slots are checked before the generic SkillDropItem case because this class is itself
			// a SkillDropItem. Dragging one slot onto another therefore swaps their skills instead
			// of equipping a copy.
			if (itemInfo is EquipSkillSlotHandlerUnity) {
				result = this.EquipSkillSlotHandler.SwapSkillsWithSlot(((EquipSkillSlotHandlerUnity)itemInfo).EquipSkillSlotHandler);
			} else if (itemInfo is SkillDropItem) {
				result = this.EquipSkillSlotHandler.EquipSkill(((SkillDropItem) itemInfo).Skill);
			}
			return result;
		}
	
		public Skill Skill {
			get {
				return EquipSkillSlotHandler.EquippedSkill.Skill;
			}
		}
	
		/// <summary>
		/// Dropping a slot's skill outside any target unequips it.
		/// </summary>
		public void HandleDroppedToVoid ()
		{
			EquipSkillSlotHandler.UnequipSkill();
		}
	}
}

/*
 * Wraps an equipable item template and an appearance template in the RenderItem shape that the
 * character generators read. The slot defaults to the template's own Slot, and a second
 * constructor can override it.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.DuelingBlades.Player.Items;

namespace CalvoTra.DuelingBlades.Player.Creation {
	public class EmulatedEquipableItem : RenderItem {

		public readonly EquipableItemTemplate EquippableItemTemplate;
		private readonly AppearanceTemplate appearanceTemplate;

		private readonly EquipSlot equippedSlot;

		public EmulatedEquipableItem(EquipableItemTemplate equippableItemTemplate, AppearanceTemplate appearanceTemplate) {
			EquippableItemTemplate = equippableItemTemplate;
			this.appearanceTemplate = appearanceTemplate;
			equippedSlot = equippableItemTemplate.Slot;
		}

		/// <summary>
		/// Lets the same template be shown in a slot other than its own.
		/// </summary>
		public EmulatedEquipableItem(EquipableItemTemplate equippableItemTemplate, AppearanceTemplate appearanceTemplate, EquipSlot equippedSlot) {
			EquippableItemTemplate = equippableItemTemplate;
			this.appearanceTemplate = appearanceTemplate;
			this.equippedSlot = equippedSlot;
		}

		public EquipSlot EquipSlot {
			get { return equippedSlot; }
		}

		public AppearanceTemplate Appearance {
			get { return appearanceTemplate; }
		}
	}
}

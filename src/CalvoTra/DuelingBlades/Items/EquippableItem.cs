/*
 * Represents an item worn in an equipment slot with a chosen appearance, tracking for each player
 * class where it is equipped. The slot comes from the template, and the EquippedInfos map decides
 * both whether the item counts as equipped and whether face or hair items can still be used.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Items.PacketData;
using System.Collections.Generic;

namespace CalvoTra.DuelingBlades.Items
{
	public class EquippableItem : ItemImpl<EquipableItemTemplate>, RenderItem
	{
		private readonly AppearanceTemplate appearance;
		
		/// <summary>
		/// Keyed by player class; an empty map means the item is equipped for no class.
		/// </summary>
		public Dictionary<PlayerClass, EquippedInfo> EquippedInfos;
		
		public EquippableItem (long uniqueId, int count, EquipableItemTemplate equippableItemTemplate,
		                       AppearanceTemplate appearanceTemplate, Dictionary<PlayerClass, EquippedInfo> equippedInfos)
			: base(uniqueId, count, equippableItemTemplate)
		{
			appearance = appearanceTemplate;
			EquippedInfos = equippedInfos;
		}

		public EquipSlot EquipSlot {
			get { return ItemTemplate.Slot; }
		}
		
		public AppearanceTemplate Appearance {
			get {
				return appearance;
			}
		}
		
		public bool IsEquipped {
			get {
				return EquippedInfos.Count > 0;
			}
		}
		
		/// <summary>
		/// Face and hair items are usable only while not equipped for any class; weapons need an
		/// exact class match; every other slot accepts any class in the template class's tree, as
		/// PlayerClassUtil decides.
		/// </summary>
		public override bool CanUseItem (GamePlayer player) {
			if (EquipSlot == EquipSlot.FACE || EquipSlot == EquipSlot.HAIR)
				return EquippedInfos.Count == 0;
			if (EquipSlot == EquipSlot.WEAPON)
				return ItemTemplate.PlayerClass == player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
			return PlayerClassUtil.IsClassInTree (ItemTemplate.PlayerClass, player.PlayerCommonData.PlayerClassTemplate.PlayerClass);
		}
		
		/// <summary>
		/// Equips the item for the player's current class.
		/// </summary>
		public override void UseItem (GamePlayer gamePlayer) {
			gamePlayer.PlayerInventory.EquipItem ((RenderItem)this, gamePlayer.PlayerCommonData.PlayerClassTemplate.PlayerClass);
		}
	}
}

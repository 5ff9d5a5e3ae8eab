/*
 * Player character generator that builds its config from class and equipped item templates and
 * then creates the GameObject. It can rebuild the base appearance or swap a single equipment
 * element on the existing object. Character holds the latest generated object and
 * EquippedTemplates tracks what is shown, and both are updated by coroutines that poll ConfigReady
 * each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player.Items;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Creation {

	public class DuelingBladesCharacterGenerator : BaseCharacterGenerator {
		
		/// <summary>
		/// Used as a layer name, not as a tag.
		/// </summary>
		private static readonly string DEFAULT_TAG = "Player";
		
		public GameObject Character;
		public Dictionary<EquipSlot, RenderItem> EquippedTemplates;
		
		public DuelingBladesCharacterGenerator(Gender gender, PlayerClass playerClass, Dictionary<EquipSlot, RenderItem> equippedTemplates) : base(gender, playerClass){
			EquippedTemplates = equippedTemplates;
		}

		protected override GameObject generateCharacter(Vector3 position, Quaternion rotation) {
			Character = characterGenerator.Generate(position, rotation);
			setupNewCharacter();
			return Character;
		}

		/// <summary>
		/// Reuses the existing characterGenerator, so InitializeGenerator must have completed
		/// first; the callback receives the newly generated object.
		/// </summary>
		public IEnumerator SetBaseAppearance(PlayerClass playerClass, Gender gender, Dictionary<EquipSlot, RenderItem> equippedTemplates, Vector3 position, Quaternion rotation, OnUpdatedBaseAppearance baseAppearanceCallback) {
			this.playerClass = playerClass;
			this.gender = gender;
			EquippedTemplates = equippedTemplates;
			
			string config = getConfig();
			characterGenerator.PrepareConfig(config);
			while (!characterGenerator.ConfigReady) {
				yield return null;
			}
			Character = characterGenerator.Generate(position, rotation);
			setupNewCharacter();
			baseAppearanceCallback(Character);
		}

		private void setupNewCharacter() {
			Character.layer = LayerMask.NameToLayer(DEFAULT_TAG);
			// Requires a SkinnedMeshRenderer on the root; updateWhenOffscreen makes Unity
			// recompute its bounds every frame even when it is off screen.
			Character.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
		}

		/// <summary>
		/// Changes one element and regenerates onto the existing Character instead of creating a
		/// new object, then records the item under its slot, replacing any earlier one.
		/// </summary>
		public IEnumerator SetAppearance(RenderItem renderItem) {
			string typeStr = renderItem.EquipSlot.ToString().ToLower();
			characterGenerator.ChangeElement(typeStr, renderItem.Appearance.PlayerClassGroup.ToString().ToLower(),
				renderItem.Appearance.ElementName);


			while (!characterGenerator.ConfigReady) {
				yield return null;
			}
			characterGenerator.Generate(Character);
			EquippedTemplates[renderItem.EquipSlot] = renderItem;
		}

		/// <summary>
		/// Class name followed by slot, class group and element name per item in dictionary order,
		/// e.g. one chest item gives "warrior|chest|warrior|" plus that item's element name.
		/// </summary>
		protected override string getAppearanceConfig() {
			string result = playerClass.ToString().ToLower();

			foreach (RenderItem item in EquippedTemplates.Values) {
				result += "|" + item.EquipSlot.ToString().ToLower()
							  + "|" + item.Appearance.PlayerClassGroup.ToString().ToLower()
							  + "|" + item.Appearance.ElementName;
			}

			return result;
		}
	}
}

/*
 * Builds NPC character models from an NpcTemplate. The base generator receives the template's
 * gender and class, this class places the model on the "Player" layer, and it builds an appearance
 * string from the template.
 */
using System;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Npc {
	public class NpcCharacterGenerator : BaseCharacterGenerator {
		private NpcTemplate npcTemplate;

		private static readonly string BASE_ANIMATION = "novice_changeidle";

		private static readonly string DEFAULT_TAG = "Npc";

		public NpcCharacterGenerator(NpcTemplate npcTemplate)
			: base(npcTemplate.Gender, npcTemplate.PlayerClass) {
			this.npcTemplate = npcTemplate;
		}

		//
		//	Generate a new character for the npc
		//
		protected override GameObject generateCharacter(Vector3 position, Quaternion rotation) {
			// characterGenerator is inherited from the base class, which created it from the
			// gender and class passed to the constructor.
			GameObject character = characterGenerator.Generate(position, rotation);
			character.layer = LayerMask.NameToLayer("Player");
			// Keeps the skinned mesh bounds updated while the model is offscreen.
			character.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;			
			return character;
		}

		/// <summary>
		/// Build appearance config string based on npc template.
		/// </summary>
		/// <returns>The appearance config.</returns>
		protected override string getAppearanceConfig() {
			// The class name is lower-cased and used as the prefix and again as the weapon
			// category.
			var heroClass = playerClass.ToString().ToLower();
			
			var appearanceStr = heroClass;
    		// With hair "h", face "f", top "t", pants "p" and no weapon, the result is
    		// "<class>|hair|novice|h|face|novice|f|top|novice|t|pants|novice|p".
    		appearanceStr += "|hair|novice|" + npcTemplate.Hair;
    		appearanceStr += "|face|novice|" + npcTemplate.Face;
			appearanceStr += "|top|novice|" + npcTemplate.Top;
			appearanceStr += "|pants|novice|" + npcTemplate.Pants;
			// The weapon segment is added only when Weapon isn't the empty string.
			if(npcTemplate.HasWeapon()) {
                appearanceStr += "|weapon|" + playerClass.ToString().ToLower() + "|" + npcTemplate.Weapon;
    		}

			return appearanceStr;
		}
	}
}

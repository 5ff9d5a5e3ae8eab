/*
 * Builds the two character creation loading tasks, one male and one female, each with a default
 * outfit of hair, face, top and pants. Each outfit piece pairs an item template looked up by item
 * ID with an appearance template looked up by its own ID, wraps the pair as an emulated equipable
 * item and stores it under its equip slot. The three public fields must be set before either
 * create method is called.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;

namespace CalvoTra.DuelingBlades.LoadLevelUtility {
	
	public class LoadCharacterElementTaskFactory	{

		/// <summary>
		/// Item IDs index itemTemplateData.ItemTemplates and appearance IDs index
		/// AppearanceTemplateMap; the two are separate key spaces, so a pair need not match, as
		/// male pants item 1201 shows with appearance 1301.
		/// </summary>
		const int MALE_HAIR_ID = 101;
		const int MALE_HAIR_APPEARANCE_ID = 101;
		
		const int MALE_FACE_ID = 301;
		const int MALE_FACE_APPEARANCE_ID = 301;
		
		const int MALE_TOP_ID = 1101;
		const int MALE_TOP_APPEARANCE_ID = 1101;
		
		const int MALE_PANTS_ID = 1201;
		const int MALE_PANTS_APPEARANCE_ID = 1301;
		
		const int FEMALE_HAIR_ID = 201;
		const int FEMALE_HAIR_APPEARANCE_ID = 201;
		
		const int FEMALE_FACE_ID = 401;
		const int FEMALE_FACE_APPEARANCE_ID = 401;
		
		/// <summary>
		/// The female top and pants reuse the male item IDs 1101 and 1201 but take different
		/// appearance IDs, 1201 and 1401.
		/// </summary>
		const int FEMALE_TOP_ID = 1101;
		const int FEMALE_TOP_APPEARANCE_ID = 1201;
		
		const int FEMALE_PANTS_ID = 1201;
		const int FEMALE_PANTS_APPEARANCE_ID = 1401;

        // Injectable objects
        public DuelingBladesCharacterGeneratorFactory characterGeneratorFactory;
        /// <summary>
        /// The templates stored under these item IDs must be EquipableItemTemplate instances,
        /// because both outfit builders cast them to that type.
        /// </summary>
        public ItemTemplateData itemTemplateData;
        public IAppearanceTemplateData appearanceTemplateData;

		/// <summary>
		/// Each call builds a new outfit map, so no two tasks share one dictionary.
		/// </summary>
		public LoadCharacterCreationElementsTask CreateMaleCharacterCreationTask() {
			return new LoadCharacterCreationElementsTask(characterGeneratorFactory, Gender.MALE, CreateDefaultMaleEmulatedEquipableItems());
		}

		public LoadCharacterCreationElementsTask CreateFemaleCharacterCreationTask() {
			return new LoadCharacterCreationElementsTask(characterGeneratorFactory, Gender.FEMALE, CreateDefaultFemaleEmulatedEquipableItems());
		}

        /// <summary>
        /// Each lookup needs its ID to be present in the data, and each item template must be
        /// equipable for the cast to succeed.
        /// </summary>
        private Dictionary<EquipSlot, RenderItem> CreateDefaultMaleEmulatedEquipableItems() {
            Dictionary<EquipSlot, RenderItem> map = new Dictionary<EquipSlot, RenderItem>();

			map [EquipSlot.HAIR] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[MALE_HAIR_ID], appearanceTemplateData.AppearanceTemplateMap[MALE_HAIR_APPEARANCE_ID]);
			map [EquipSlot.FACE] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[MALE_FACE_ID], appearanceTemplateData.AppearanceTemplateMap[MALE_FACE_APPEARANCE_ID]);
			map [EquipSlot.TOP] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[MALE_TOP_ID], appearanceTemplateData.AppearanceTemplateMap[MALE_TOP_APPEARANCE_ID]);
			map [EquipSlot.PANTS] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[MALE_PANTS_ID], appearanceTemplateData.AppearanceTemplateMap[MALE_PANTS_APPEARANCE_ID]);

			return map;
		}

		private Dictionary<EquipSlot, RenderItem> CreateDefaultFemaleEmulatedEquipableItems() {
			Dictionary<EquipSlot, RenderItem> map = new Dictionary<EquipSlot, RenderItem>();
			
			map [EquipSlot.HAIR] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[FEMALE_HAIR_ID], appearanceTemplateData.AppearanceTemplateMap[FEMALE_HAIR_APPEARANCE_ID]);
			map [EquipSlot.FACE] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[FEMALE_FACE_ID], appearanceTemplateData.AppearanceTemplateMap[FEMALE_FACE_APPEARANCE_ID]);
			map [EquipSlot.TOP] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[FEMALE_TOP_ID], appearanceTemplateData.AppearanceTemplateMap[FEMALE_TOP_APPEARANCE_ID]);
			map [EquipSlot.PANTS] = new EmulatedEquipableItem((EquipableItemTemplate)itemTemplateData.ItemTemplates[FEMALE_PANTS_ID], appearanceTemplateData.AppearanceTemplateMap[FEMALE_PANTS_APPEARANCE_ID]);

			return map;
		}
	}
}

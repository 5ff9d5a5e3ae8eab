/*
 * Creates player and NPC character generators and runs their initialization as coroutines on
 * gameContainer. Each generator is returned before it is ready, and callers learn of readiness
 * through OnGeneratorInitialized. Initialize needs gameContainer assigned, hooks application-close
 * cleanup to its destroy callback and starts a coroutine that waits for the shared
 * CharacterGenerator.
 */
using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;

public class DuelingBladesCharacterGeneratorFactory {
	public GameContainer gameContainer;


	/// <summary>
	/// Uses the class from the player's class template and the items equipped for that class.
	/// </summary>
	public DuelingBladesCharacterGenerator CreateGenerator(GamePlayer player, OnGeneratorInitialized onGeneratorInitialized) {
		PlayerClass playerClass = player.PlayerCommonData.PlayerClassTemplate.PlayerClass;
		Dictionary<EquipSlot, RenderItem> equippedItems = player.PlayerInventory.GetEquippedItems(playerClass);
		return CreateGenerator(player.PlayerCommonData.Gender, playerClass, equippedItems, onGeneratorInitialized);
	}
	
	public DuelingBladesCharacterGenerator CreateGenerator(Gender gender, PlayerClass playerClass, 
		Dictionary<EquipSlot, RenderItem> equippedItems,
		OnGeneratorInitialized onInitializedGenerator) {
		
		DuelingBladesCharacterGenerator generator = new DuelingBladesCharacterGenerator(gender, playerClass, equippedItems);
		// Adding a null delegate with += leaves the event unchanged, so a null callback is
		// harmless here.
		generator.OnGeneratorInitialized += onInitializedGenerator;
		// Returned at once, and Generate throws until initialization completes.
		gameContainer.StartCoroutine(generator.InitializeGenerator());
		return generator;
	}
	
	public NpcCharacterGenerator CreateGenerator(NpcTemplate npcTemplate, OnGeneratorInitialized onGeneratorInitialized) {
		NpcCharacterGenerator generator = new NpcCharacterGenerator(npcTemplate);
		if (onGeneratorInitialized != null) {
			generator.OnGeneratorInitialized += onGeneratorInitialized;
		}
		gameContainer.StartCoroutine(generator.InitializeGenerator());
		return generator;
	}


	private void OnDestroy() {
		CharacterGenerator.CleanupOnCloseApplication();
	}

	public void Initialize() {
		gameContainer.CallOnDestroy += OnDestroy;
		gameContainer.StartCoroutine(InitializeGenerator());
	}
	
	/// <summary>
	/// Waits first for ReadyToUse, then until IsReadyProgress reaches 1.
	/// </summary>
	private IEnumerator InitializeGenerator() {
		while (!CharacterGenerator.ReadyToUse) {
			yield return null;
		}
		while (CharacterGenerator.IsReadyProgress < 1) {
			yield return null;
		}
	}

}

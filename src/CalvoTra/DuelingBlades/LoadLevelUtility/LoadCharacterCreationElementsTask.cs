/*
 * Loads a novice character of the given gender wearing a fixed set of render items for the
 * creation screen, then hands the finished generator to the creation GUI once loading has
 * finished.
 */
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;
using System.Collections.Generic;


namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
public class LoadCharacterCreationElementsTask : LoadCharacterElementsTask, ILoadingTask, IPostLoadingTask {

	public LoadCharacterCreationElementsTask(DuelingBladesCharacterGeneratorFactory characterGeneratorFactory, Gender gender,
												Dictionary<EquipSlot, RenderItem> elementsToLoad)
			: base(characterGeneratorFactory, gender, PlayerClass.NOVICE, elementsToLoad) 
	{
	}

	// IPostLoadingTask
	public void StartPostLoadingTask ()
	{
		// The loaded scene must contain an object named PlayerCreationElements carrying a
		// PlayerCreationGUIConnector component, or the following lines have nothing to act on.
		var generatorGameObject = GameObject.Find("PlayerCreationElements");
		var connector = generatorGameObject.GetComponent<PlayerCreationGUIConnector>();
		// The generator used here is the one the base class created in Run, registered under this
		// task's gender.
		connector.SetCharacterGenerator(Gender, characterGenerator);
	}
}
}

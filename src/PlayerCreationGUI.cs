/*
 * Abstract MonoBehaviour contract for the character creation screen. Controllers push defaults,
 * templates, the name and results into it through the abstract methods. The screen reports a
 * creation request back through OnCharacterCreationRequested, which subclasses raise by calling
 * CreateCharacter.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Appearance;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using UnityEngine;

public abstract class PlayerCreationGUI : MonoBehaviour {

	internal abstract void ResetDefault();
	
	/// <summary>
	/// Templates are keyed first by equipment slot, then by gender.
	/// </summary>
	internal abstract void SetTemplates(PlayerDataController playerDataContoller, Dictionary<EquipSlot, Dictionary<Gender, List<EmulatedEquipableItem>>> templates);
	
	internal abstract void SetName(string name);
	
	internal abstract void OnCharacterCreationResult(CharacterCreationResult characterCreationResult);
	
	internal abstract void PlayerCreationStarted(bool result);


	public delegate void CharacterCreationRequestedEvent(string name);
	public event CharacterCreationRequestedEvent OnCharacterCreationRequested; 
	
	/// <summary>
	/// Does nothing when no one has subscribed.
	/// </summary>
	protected void CreateCharacter(string name) {
		if (OnCharacterCreationRequested != null) {
			OnCharacterCreationRequested(name);
		}
	}
}

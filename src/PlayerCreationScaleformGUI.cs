/*
 * Keeps the same creation data as the NGUI screen: per-slot item lists keyed by gender, the player
 * data controller and a default name, all supplied through the base-class overrides. SetTemplates
 * stores each slot's map and points the controller's equipped template for hair, face, top and
 * pants at the first entry for the current gender. The slot change methods apply the template at a
 * given index to the controller and record it under that slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.Creation;

public class PlayerCreationScaleformGUI : PlayerCreationGUI
{	
	#region GUI Control Constants
	private const string TEXT_NAME = "textName";
	private const string OPTION_GENDER = "optionGender";
	private const string OPTION_HAIR = "optionHair";
	private const string OPTION_FACE = "optionFace";
	private const string OPTION_TOP = "optionTop";
	private const string OPTION_PANTS = "optionPants";
	private const string BUTTON_CREATE = "buttonCreate";			
	#endregion

	private Dictionary<Gender, List<EmulatedEquipableItem>> genderHairOptions;

    private Dictionary<Gender, List<EmulatedEquipableItem>> genderFaceOptions;

    private Dictionary<Gender, List<EmulatedEquipableItem>> genderTopOptions;

    private Dictionary<Gender, List<EmulatedEquipableItem>> genderPantsOptions;
	
	private string defaultName;	

    private PlayerDataController playerDataController;
	
	void Start () {
		Debug.Log("Registering char creation scaleform gui");
	}

    private void OnDestroy()
    {		
    }
	
	internal override void ResetDefault()
	{

	}
	
	internal override void SetTemplates(PlayerDataController playerDataContoller, Dictionary<EquipSlot, Dictionary<Gender, List<EmulatedEquipableItem>>> templates)
	{		
		this.playerDataController = playerDataContoller;
		foreach (var temp in templates) {
			// temp.Value.Count is the number of genders in that slot's map, not the number of
			// items.
			Debug.Log("Setting value for: " + temp.Key + " value " + temp.Value.Count);
			switch (temp.Key) {
				case EquipSlot.HAIR:
					genderHairOptions = temp.Value;
					// Every slot, hair included, needs an entry for the current gender with at
					// least one item, or the [0] lookup throws.
					playerDataContoller.EquippableItemTemplates[EquipSlot.HAIR]  = temp.Value[playerDataContoller.PlayerGender][0];
					break;
				case EquipSlot.FACE:
					genderFaceOptions = temp.Value;
					playerDataContoller.EquippableItemTemplates[EquipSlot.FACE]  = temp.Value[playerDataContoller.PlayerGender][0];
					break;
				case EquipSlot.TOP:
					genderTopOptions = temp.Value;
					playerDataContoller.EquippableItemTemplates[EquipSlot.TOP]  = temp.Value[playerDataContoller.PlayerGender][0];
					break;
				case EquipSlot.PANTS:
					genderPantsOptions = temp.Value;
					playerDataContoller.EquippableItemTemplates[EquipSlot.PANTS]  = temp.Value[playerDataContoller.PlayerGender][0];
					break;
			}	
		}
	}
	
	internal override void SetName(string name)
	{		
		defaultName = name;
	}	
	
	internal override void OnCharacterCreationResult(CharacterCreationResult characterCreationResult)
	{
		switch (characterCreationResult) {
			case CalvoTra.DuelingBlades.Player.Creation.CharacterCreationResult.CREATED:

				break;
			default:
				break;
		}
	}
	
	internal override void PlayerCreationStarted(bool result)
	{
	}
	
	#region GUI Handling
	private void InitializeOptions() {
		UpdateOptionsValue();		
	}
	
    private void UpdateOptionsValue()
    {
    }
	
    /// <summary>
    /// Builds display names in list order, so names[i] belongs to equipableItems[i]. An empty list
    /// yields an empty array, and a null list throws.
    /// </summary>
    private string[] GenerateNameArray(List<EmulatedEquipableItem> equipableItems)
    {		
		string[] names = new string[equipableItems.Count];
		
		for (int i = 0; i < equipableItems.Count; i++) {
			names[i] = equipableItems[i].Appearance.DisplayName;
		}
		
		return names;	
    }

	#region GUI Buttons
    private void OnPressCreateCharacter()
    {
    }
	#endregion
	
	#region Development testing
    /// <summary>
    /// 0 selects MALE and any other value selects FEMALE, before the controller regenerates the
    /// character.
    /// </summary>
    private void OnGenderOptionChange(int index)
    {						
		playerDataController.PlayerGender = index == 0 ? Gender.MALE : Gender.FEMALE;
		playerDataController.contrl.GenerateNewGenderCharacter();
		UpdateOptionsValue();
    }
    
    /// <summary>
    /// Takes the template at index from the current gender's hair list, hands it to the controller
    /// and records it as the hair template. The face, top and pants methods do the same for their
    /// slots, and index must be within that list.
    /// </summary>
    private void OnHairOptionChange(int index)
	{		
		EmulatedEquipableItem template = genderHairOptions[playerDataController.PlayerGender][index];
		playerDataController.contrl.UpdateApperanceTemplate(template);
		
        playerDataController.EquippableItemTemplates[EquipSlot.HAIR] = template;        
    }

    private void OnFaceOptionChange(int index)
    {
		EmulatedEquipableItem template = genderFaceOptions[playerDataController.PlayerGender][index];
		playerDataController.contrl.UpdateApperanceTemplate(template);
		
        playerDataController.EquippableItemTemplates[EquipSlot.FACE] = template;        
	}

    private void OnTopOptionChange(int index)
	{		
		EmulatedEquipableItem template = genderTopOptions[playerDataController.PlayerGender][index];
		playerDataController.contrl.UpdateApperanceTemplate(template);
		
        playerDataController.EquippableItemTemplates[EquipSlot.TOP] = template;        
	}
	
    private void OnPantsOptionChange(int index)
	{		
		EmulatedEquipableItem template = genderPantsOptions[playerDataController.PlayerGender][index];
		playerDataController.contrl.UpdateApperanceTemplate(template);
		
        playerDataController.EquippableItemTemplates[EquipSlot.PANTS] = template;        
	}				
	#endregion
	#endregion
}

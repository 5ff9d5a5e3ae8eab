/*
 * Turns character data decoded from server packets into GamePlayer objects. CreatePlayer maps
 * gender and class out of a CharacterInfo and passes everything to CreateGamePlayer, which looks
 * up the class template, builds the inventory, stats and common data, equips each listed item
 * template and then initialises stats. CreateOpponentPlayer runs that same path and then
 * overwrites the player's skill set with the skill ids the opponent sent. The public data fields
 * are used without null checks, so they must be assigned before any create call.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Items;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player
{
/// <summary>
/// Builds GamePlayer objects from server character data and registers each with charDataContainer.
/// </summary>
public class PlayerFactoryImpl : PlayerFactory
{
	public ItemFactory itemFactory;
	public PlayerExpData expData;
    public PlayerClassData playerClassData;
    public ClassTreeData classTreeData;
    public SkillData skillData;
    public CharactersDataContainer charDataContainer;
	
	public PlayerFactoryImpl ()
	{
	}
	
	#region PlayerFactory implementation
	public GamePlayer CreatePlayer (PacketData.CharacterInfo characterInfo)
	{
		// IsMale false always maps to FEMALE; there is no other case.
		Gender gender = characterInfo.IsMale ? Gender.MALE : Gender.FEMALE;
		PlayerClass playerClass = characterInfo.PlayerClass;

		return CreateGamePlayer(characterInfo.PlayerId, characterInfo.Name, characterInfo.Level, gender, playerClass, characterInfo.BattlePoints, characterInfo.EquippedTemplateInfo);
	}
	
	/// <summary>
	/// Opponent skills replace the skill dictionary with a single entry for the opponent's class,
	/// in the order sent.
	/// </summary>
	public GamePlayer CreateOpponentPlayer (OpponentCharacterInfo opponentInfo)
	{
		GamePlayer gamePlayer = CreatePlayer(opponentInfo);

		List<EquippedSkill> equippedSkills = new List<EquippedSkill>();
	
		// The loop index doubles as the third EquippedSkill argument, so ids [7, 12] get 0 and 1
		// in the order sent.
		for(byte i = 0; i < opponentInfo.EquippedSkillIds.Length; i++)
		{
			int skillId = opponentInfo.EquippedSkillIds[i]; 
			// Throws if the server sends an id missing from SkillTemplates.
			equippedSkills.Add(new EquippedSkill(this.skillData.SkillTemplates[skillId], opponentInfo.PlayerClass, i));
		}
		
		
		gamePlayer.PlayerSkills.EquippedSkills = new Dictionary<PlayerClass, List<EquippedSkill>>(){{opponentInfo.PlayerClass, equippedSkills}};
		
		return gamePlayer;
	}
	
	/// <summary>
	/// Order matters: items are equipped before playerStats.Init so stats include equipment.
	/// </summary>
	public GamePlayer CreateGamePlayer(PlayerId id, string name, byte level, Gender gender, 
	                                   PlayerClass playerClass, int battlePoints, IEnumerable<EquippedTemplateInfo> equippedInfos)
	{
		UnityEngine.Debug.Log("Creating Player: " + name);
		
		PlayerClassTemplate playerClassTemplate = this.playerClassData.GetPlayerClassTemplate(playerClass);

		// Starts empty and is handed to the inventory; equipped items are added later through
		// playerInventory.EquipItem.
		Dictionary<PlayerClass, Dictionary<EquipSlot, RenderItem>> allEquippedItems = 
			new Dictionary<PlayerClass, Dictionary<EquipSlot, RenderItem>>();
		
		PlayerInventory playerInventory = new PlayerInventory(allEquippedItems);

		// playerStats and the GamePlayer both receive this same inventory instance.
		PlayerStats playerStats = new PlayerStats(classTreeData, playerClassTemplate, playerInventory);
		
		// PlayerExp starts from the packet level alone; SetExp is not called here, so its
		// experience totals stay at zero.
		PlayerCommonData playerCommonData = new PlayerCommonData(name, gender, playerClassTemplate, playerStats, new PlayerExp(this.expData, level), battlePoints);
		
		foreach(EquippedTemplateInfo equippedTemplateInfo in equippedInfos)
		{
			UnityEngine.Debug.Log("Trying to create item equip info : " + equippedTemplateInfo.ItemId);
			// Each item is built from its item id and appearance id and equipped under the
			// player's current class.
			RenderItem itemRenderInfo = itemFactory.CreateEmulatedEquippableItem(equippedTemplateInfo.ItemId, equippedTemplateInfo.AppearanceId);
			playerInventory.EquipItem(itemRenderInfo, playerClass);
		}
		
		playerStats.Init();
		
		GamePlayer gamePlayer = new GamePlayer(id, playerCommonData, playerInventory);
		
		// Every created player, local or opponent, is added to the shared container.
		charDataContainer.AddPlayer(gamePlayer);
		
		return gamePlayer;
	}
	#endregion
}
}

/*
 * Loads one template per player class from an XML resource into a dictionary keyed by class, and
 * serves lookups from it. GetXmlFilePath and parseXml override base-class members, giving the
 * resource path and turning the parsed root element into templates. Each "class" node's attributes
 * are read into attack stats and base stats, then combined into one template.
 * GetPlayerClassTemplate and Count only reflect data after parseXml has filled the dictionary.
 */
using System.Collections.Generic;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{

/// <summary>
/// Service for reading static data contained in xml file.
/// </summary>
public class PlayerClassDataImpl : XMLDataImpl, PlayerClassData
{
	private static readonly string XML_FILE = "StaticData/player_class";
	private static readonly string PLAYER_CLASS_NODE_NAME = "class";
	private static readonly string ID_ATTRIBUTE = "id";
	private static readonly string ATTACK_RANGE_ATTRIBUTE = "attack_range";
	private static readonly string ATTACK_ANGLE_ATTRIBUTE = "attack_angle";
	private static readonly string MAX_HP_ATTRIBUTE = "max_hp";
	private static readonly string STRENGTH_ATTRIBUTE = "strength";
	private static readonly string DEFENSE_ATTRIBUTE = "defense";
	private static readonly string AGILITY_ATTRIBUTE = "agility";
	private static readonly string CRITICAL_ATTACK_ANGLE_ATTRIBUTE = "critical_attack_angle";

	/// <summary>
	/// Filled only by parseXml. A class id that appears twice in the XML keeps the values of its
	/// last node.
	/// </summary>
	private Dictionary<Player.PlayerClass, Player.PlayerClassTemplate> playerClassTemplates = new Dictionary<Player.PlayerClass, Player.PlayerClassTemplate>();

	public PlayerClassDataImpl(XMLParser xmlParser) : base(xmlParser)
	{
	}
	
	/// <summary>
	/// Get parametrized player class template for specific player class.
	/// </summary>
	public Player.PlayerClassTemplate GetPlayerClassTemplate(Player.PlayerClass playerClass)
	{
		// The dictionary indexer throws KeyNotFoundException for a class that had no node in the
		// XML, or if the data has not been parsed yet.
		return playerClassTemplates[playerClass];
	}
	
	protected override string GetXmlFilePath()
	{
		return XML_FILE;
	}

	protected override void parseXml(XMLElement rootElement)
	{
		// Each matching child node becomes exactly one template. All seven attributes are read by
		// name, so a node must carry every one of them.
		foreach(XMLNode playerClassNode in rootElement.GetChildren(PLAYER_CLASS_NODE_NAME))
		{
			Player.PlayerClass playerClass = playerClassNode.AttributesMap[ID_ATTRIBUTE].EnumValue<Player.PlayerClass>();
			float attackRange = playerClassNode.AttributesMap[ATTACK_RANGE_ATTRIBUTE].FloatValue();
			// The int is cast to short. In C#'s default unchecked context, a value outside the
			// short range wraps instead of failing.
			short attackAngle = (short)playerClassNode.AttributesMap[ATTACK_ANGLE_ATTRIBUTE].IntValue();
			short criticalAttackAngle = (short)playerClassNode.AttributesMap[CRITICAL_ATTACK_ANGLE_ATTRIBUTE].IntValue();
			Creature.AttackStatsTemplate attackStatsTemplate = new Creature.AttackStatsTemplate(attackRange, attackAngle, criticalAttackAngle);
			int maxHP = playerClassNode.AttributesMap[MAX_HP_ATTRIBUTE].IntValue();
			int strength = playerClassNode.AttributesMap[STRENGTH_ATTRIBUTE].IntValue();
			int defence = playerClassNode.AttributesMap[DEFENSE_ATTRIBUTE].IntValue();
			int agility = playerClassNode.AttributesMap[AGILITY_ATTRIBUTE].IntValue();

			// Indexer assignment, not Add, so a duplicate id replaces the earlier template without
			// throwing.
			playerClassTemplates[playerClass] = new Player.PlayerClassTemplate(playerClass, maxHP, strength, defence, agility, attackStatsTemplate);
		}
	}

	/// <summary>
	/// Number of distinct player classes loaded.
	/// </summary>
	public int Count()
	{
		return this.playerClassTemplates.Count;
	}
}
}

/*
 * Builds a table that maps each level to the cumulative experience needed to reach it, and
 * converts between levels and experience. Level 1 is fixed at 0. Each "exp" node in document order
 * gives the threshold for the next level.
 */
using System;
using System.Collections.Generic;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{

/// <summary>
/// Service for reading static data contained in xml file.
/// </summary>
public class PlayerExpDataImpl : XMLDataImpl, PlayerExpData
{
	private static readonly string XML_FILE = "StaticData/player_exp";
	private static readonly string PLAYER_EXP_ENTRY_NODE_NAME = "exp";

	private Dictionary<byte, int> playerLvlupData = new Dictionary<byte, int>();

	public PlayerExpDataImpl(XMLParser xmlParser) : base(xmlParser)
	{
	}
	
	public int GetExpForLevel(byte level)
	{
		return playerLvlupData[level];
	}

	/// <summary>
	/// Scans levels upward and returns the last level whose threshold exp reaches. With table {1:0,
	/// 2:100, 3:250}, exp 150 fails 150&lt;100 and then hits 150&lt;250, so it returns 2. Exp 300
	/// passes every check and returns the maximum level, 3.
	/// </summary>
	public byte GetLevelByExp(int exp)
	{
		if (exp < 0)
		{
			throw new Exception("Exp should not be lower than zero! ("+exp+")");
		}
		// The loop assumes levels are contiguous from 1, which parseXml guarantees.
		for (byte level = 2; level <= playerLvlupData.Count; level++ )
		{
			int expValue = playerLvlupData[level];
			if (exp < expValue)
			{
				return (byte)(level - 1);
			}
		}
		return (byte)playerLvlupData.Count;
	}

	protected override string GetXmlFilePath()
	{
		return XML_FILE;
	}

	protected override void parseXml(XMLElement rootElement)
	{
		playerLvlupData[1] = 0;
		int lastExpValue = 0;
		byte levelCounter = 2;

		foreach(XMLNode playerExpEntryNode in rootElement.GetChildren(PLAYER_EXP_ENTRY_NODE_NAME))
		{
			string expValue = playerExpEntryNode.Children[0].value;
			int parsedExpValue = int.Parse(expValue);
			// Thresholds must strictly increase, which the early-exit scan in GetLevelByExp relies
			// on.
			if (parsedExpValue <= lastExpValue)
			{
				throw new Exception("Incorrect player_exp static data. "+parsedExpValue+" value should be after "+lastExpValue+" value.");
			}
			lastExpValue = parsedExpValue;

			// Post-increment stores this value at the current level, then moves to the next one.
			playerLvlupData[levelCounter++] = parsedExpValue;
		}
	}
}
}

/*
 * Loads challenger definitions from an XML file into ChallengerInfo objects keyed by a byte
 * challenger id. For each challenger element it reads attributes, loads the icon texture from
 * Resources, looks up the NPC template through npcData and reads the intro and outro dialog
 * groups. npcData must be assigned before parsing, as parseXml reads it for every challenger.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Challengers;
using CalvoTra.UnityCommons.XML;
using UnityEngine;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public class ChallengersDataImpl : XMLDataImpl, ChallengersData
	{
        private static readonly string CHALLENGERS_DATA_XML_FILE = "StaticData/challengers";
        private static readonly string CHALLENGER_NODE = "challenger";
        private static readonly string ATTR_NPC_ID = "npc_id";
        private static readonly string ATTR_LEVEL = "level";
        private static readonly string ATTR_ICON = "icon";
		private static readonly string ATTR_BIG_ATLAS_CARD = "big_atlas_card";
        private static readonly string ATTR_SMALL_ATLAS_CARD = "small_atlas_card";
        private static readonly string ATTR_DESCRIPTION = "description";
        private static readonly string ATTR_CHALLENGER_ID = "challenger_id";

		private static readonly string ATTR_INTRO_DIALOG_GROUP = "intro_dialog_group";
		private static readonly string ATTR_OUTRO_DIALOG_GROUP = "outro_dialog_group";
		
		private static readonly string ATTR_SELF_DIALOG = "self";
		private static readonly string ATTR_DIALOG = "dialog";
		private static readonly string ATTR_MESSAGE = "message";
		private static readonly string ATTR_RELATED_MISSIONS = "related_missions";

		/// <summary>
		/// Public and not set here; a caller must assign it before the XML is parsed.
		/// </summary>
		public NpcData npcData;

		private readonly Dictionary<byte, ChallengerInfo> challengers = new Dictionary<byte, ChallengerInfo>();

		public Dictionary<byte, ChallengerInfo> Challengers
		{
			get { return this.challengers; }
		}
		
		public ChallengersDataImpl(XMLParser xmlParser) : base(xmlParser)
		{
		}

		protected override string GetXmlFilePath()
		{
			return CHALLENGERS_DATA_XML_FILE;
		}

		protected override void parseXml(XMLElement rootElement)
		{
			foreach (XMLNode child in rootElement.GetChildren(CHALLENGER_NODE))
			{
				int npcId = child.AttributesMap[ATTR_NPC_ID].IntValue();
				string description = child.AttributesMap[ATTR_DESCRIPTION].value;
				// Read as a byte, so ids range 0 to 255.
				byte challengerId = child.AttributesMap[ATTR_CHALLENGER_ID].ByteValue();
				// Resources.Load returns null when no texture exists at the path, and the cast
				// passes that null on to the ChallengerInfo.
				Texture2D icon = (Texture2D)Resources.Load(child.AttributesMap[ATTR_ICON].value,typeof(Texture2D));
				String bigAtlasCard = child.AttributesMap[ATTR_BIG_ATLAS_CARD].value;
				String smallAtlasCard = child.AttributesMap[ATTR_SMALL_ATLAS_CARD].value;
				List<int> relatedMissions;
				// related_missions is optional; without it the challenger gets an empty list.
				if (child.AttributesMap.ContainsKey(ATTR_RELATED_MISSIONS))
				{
					relatedMissions = child.AttributesMap[ATTR_RELATED_MISSIONS].IntListValue();
				}
				else
				{
					relatedMissions = new List<int>();
				}
				var npcTemplate = this.npcData.GetNpcTemplate(npcId);

				var introDialogGroups = this.readDialogGroups(child as XMLElement, ATTR_INTRO_DIALOG_GROUP );
				var outroDialogGroups = this.readDialogGroups(child as XMLElement, ATTR_OUTRO_DIALOG_GROUP );

				var challenger = new ChallengerInfo(npcTemplate,icon,bigAtlasCard,smallAtlasCard,
					description,challengerId,introDialogGroups,outroDialogGroups,relatedMissions);

				// A later challenger with the same id replaces the earlier one.
				challengers[challengerId] = challenger;
			}
		}

		private List<ChallengerDialogGroup> readDialogGroups(XMLElement challengerElement, string dialogGroupName )
		{
			List<ChallengerDialogGroup> dialogGroupList = new List<ChallengerDialogGroup>();
			// OfType skips child nodes that are not elements; groups keep their document order.
			foreach( XMLElement dgChild in challengerElement.GetChildren(dialogGroupName).OfType<XMLElement>() )
			{
				// 1.
                // Read in the self dialog flag 
				bool selfDialog = dgChild.AttributesMap[ATTR_SELF_DIALOG].BoolValue();
				List<String> messages = new List<string>();
				// 2.
                // Loop through all the messages.
				foreach (XMLNode dChild in dgChild.GetChildren(ATTR_DIALOG))
				{
					// Each dialog element must carry a message attribute; messages keep document
					// order.
					messages.Add(dChild.AttributesMap[ATTR_MESSAGE].value);
				}
				// 3.
                // Add a new group in..
				dialogGroupList.Add(new ChallengerDialogGroup(selfDialog,messages));
			}

			// Empty when the challenger has no group of this name.
			return dialogGroupList;
		}
	}
}

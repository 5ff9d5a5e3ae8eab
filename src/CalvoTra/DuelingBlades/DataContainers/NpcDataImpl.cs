/*
 * Loads NPC templates from a static XML resource and returns them by id. Each npc_template element
 * yields appearance strings, a level, a class, attack geometry bundled into an
 * AttackStatsTemplate, and a list of skill ids from an optional skills child. The weapon and
 * open_graph_alias attributes are optional and default to empty strings, while the other
 * attributes are required.
 */
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
    /// <summary>
    /// Impl of <see cref="NpcData"/>
    /// </summary>
    public class NpcDataImpl : XMLDataImpl, NpcData
    {
        #region Static Strings

        private static readonly string XML_FILE = "StaticData/npc_templates";
        private static readonly string NPC_NODE_NAME = "npc_template";
        private static readonly string ID_ATTRIBUTE = "id";
        private static readonly string ATTR_NAME = "name";
        private static readonly string GENDER_ATTRIBUTE = "gender";
        private static readonly string PLAYER_CLASS = "player_class";
        private static readonly string HAIR_ATTRIBUTE = "hair";
        private static readonly string FACE_ATTRIBUTE = "face";
        private static readonly string TOP_ATTRIBUTE = "top";
        private static readonly string PANTS_ATTRIBUTE = "pants";
        private static readonly string WEAPON_ATTRIBUTE = "weapon";
        private static readonly string LEVEL_ATTRIBUTE = "level";
        private static readonly string ATTACK_RANGE_ATTRIBUTE = "attack_range";
        private static readonly string ATTACK_ANGLE_ATTRIBUTE = "attack_angle";
        private static readonly string CRITICAL_ATTACK_ANGLE_ATTRIBUTE = "critical_attack_angle";
        private const string SKILL_ATTRIBUTE = "skill";
        private const string SKILLS_ATTRIBUTE = "skills";
        #endregion

        /// <summary>
        /// Keyed by npc id; a repeated id keeps the last template.
        /// </summary>
        private Dictionary<int, NpcTemplate> npcTemplates = new Dictionary<int, NpcTemplate>();

        public NpcDataImpl(XMLParser xmlParser)
            : base(xmlParser)
        {
        }

        public NpcTemplate GetNpcTemplate(int npcId)
        {
            // The dictionary indexer throws for an id that was not parsed.
            return npcTemplates[npcId];
        }

        protected override string GetXmlFilePath()
        {
            return XML_FILE;
        }

        /// <inheritdoc />
        protected override void parseXml(XMLElement rootElement)
        {
            // OfType keeps only the children that are XMLElement, so GetChild can be called on
            // each; other node kinds are skipped rather than cast.
            foreach (var npcNode in rootElement.GetChildren(NPC_NODE_NAME).OfType<XMLElement>())
            {
                var npcId = npcNode.AttributesMap[ID_ATTRIBUTE].IntValue();
                var name = npcNode.AttributesMap[ATTR_NAME].value;
                var gender = npcNode.AttributesMap[GENDER_ATTRIBUTE].EnumValue<Gender>();
                var playerClass = npcNode.AttributesMap[PLAYER_CLASS].EnumValue<PlayerClass>();
                var hair = npcNode.AttributesMap[HAIR_ATTRIBUTE].value;
                var face = npcNode.AttributesMap[FACE_ATTRIBUTE].value;
                var top = npcNode.AttributesMap[TOP_ATTRIBUTE].value;
                var pants = npcNode.AttributesMap[PANTS_ATTRIBUTE].value;
                var weapon = npcNode.AttributesMap.ContainsKey(WEAPON_ATTRIBUTE)
                    ? npcNode.AttributesMap[WEAPON_ATTRIBUTE].value
                    : string.Empty;
                var level = npcNode.AttributesMap[LEVEL_ATTRIBUTE].IntValue();
                var attackRange = npcNode.AttributesMap[ATTACK_RANGE_ATTRIBUTE].FloatValue();
                // Both angles are read as int and narrowed to short for AttackStatsTemplate.
                var attackAngle = (short) npcNode.AttributesMap[ATTACK_ANGLE_ATTRIBUTE].IntValue();
                var criticalAngle = (short) npcNode.AttributesMap[CRITICAL_ATTACK_ANGLE_ATTRIBUTE].IntValue();

                var attackStatsTemplate = new AttackStatsTemplate(attackRange, attackAngle, criticalAngle);
                // The result is checked for null below, because the skills child is optional.
                var skillsNode = npcNode.GetChild(SKILLS_ATTRIBUTE);

                var skillIds = new List<int>();

                var openGraphAlias = npcNode.AttributesMap.ContainsKey("open_graph_alias") ? npcNode.AttributesMap["open_graph_alias"].value : string.Empty;

                // Without a skills child, the NPC gets an empty skill array.
                if (skillsNode != null)
                {
                    foreach (var skillNode in skillsNode.GetChildren(SKILL_ATTRIBUTE))
                    {
                        // Skill ids keep their document order, and duplicates are kept.
                        skillIds.Add(skillNode.AttributesMap[ID_ATTRIBUTE].IntValue());
                    }
                }

                // ToArray hands the template its own array, separate from the list built here.
                npcTemplates[npcId] = new NpcTemplate(npcId, name, gender, hair, face, top, pants, weapon, level,
                    playerClass, attackStatsTemplate, skillIds.ToArray(), openGraphAlias);
            }
        }

        public int Count()
        {
            // The number of distinct NPC ids stored after parsing.
            return npcTemplates.Count;
        }
    }
}

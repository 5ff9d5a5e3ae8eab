/*
 * Builds mission templates from a static XML resource and serves them by id. Each mission element
 * supplies its id, name, description and maximum completions as attributes. It also holds nested
 * requirements, objectives and rewards sections, which the three create helpers turn into lists.
 * The requirements section may be missing and then yields an empty list, but the objectives and
 * rewards sections are fetched with no presence check. Requirement and reward entries whose type
 * has no case are dropped without any log.
 */
namespace CalvoTra.DuelingBlades.DataContainers
{
    using System.Collections.Generic;

    using CalvoTra.DuelingBlades.Missions;
    using CalvoTra.DuelingBlades.Missions.Requirements;
    using CalvoTra.DuelingBlades.Missions.Rewards;
    using CalvoTra.UnityCommons.XML;

    /// <summary>
    /// Impl of <see cref="MissionData"/>
    /// </summary>
    public class MissionDataImpl : XMLDataImpl, MissionData
    {
        #region Static Strings 
    
        private readonly string XML_FILE = "StaticData/missions";
        private readonly string MISSION_ENTRY_NODE_NAME = "mission";
        private readonly string ID_ATTRIBUTE = "id";
        private readonly string DESCRIPTION_ATTRIBUTE = "description";
        private readonly string NAME_ATTRIBUTE = "name";
        private readonly string MAX_COMPLETIONS_ATTRIBUTE = "max_completions";
        private readonly string REQUIREMENTS_ELEMENT_NAME = "requirements";
        private readonly string MIN_LEVEL_ATTRIBUTE = "level";
        private readonly string REQUIREMENT_ELEMENT_NAME = "requirement";
        private readonly string TYPE_ATTRIBUTE_NAME = "type";
        private readonly string REWARDS_ELEMENT_NAME = "rewards";
        private readonly string REWARD_ELEMENT_NAME = "reward";
        private readonly string AMOUNT_ATTRIBUTE_NAME = "amount";
        private readonly string MISSION_ID_ATTRIBUTE = "mission_id";
        private readonly string OBJECTIVES_ELEMENT_NAME = "objectives";
        private readonly string OBJECTIVE_ELEMENT_NAME = "objective";
        private readonly string COMPLETIONS_ATTRIBUTE = "completions";
        #endregion
        #region Fields

        /// <summary>
        /// Keyed by mission id; a repeated id replaces the earlier template.
        /// </summary>
        private readonly Dictionary<int, MissionTemplate> missionTemplates;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds new mission data impl
        /// </summary>
        /// <param name="xmlParser">an instance of xmlparser</param>
        public MissionDataImpl(XMLParser xmlParser)
            : base(xmlParser)
        {
            missionTemplates = new Dictionary<int, MissionTemplate>();
        }

        #endregion

        /// <summary>
        /// Gets the mission template for a give mission id
        /// </summary>
        /// <param name="missionId">the id of the requested mission</param>
        /// <returns>missiontemplate</returns>
        public MissionTemplate GetMissionTemplate(int missionId)
        {
            // The dictionary indexer throws for an id that was not parsed.
            return missionTemplates[missionId];
        }

        public IEnumerable<MissionTemplate> GetMissionTemplates()
        {
            // Returns the live value collection rather than a copy, in whatever order the
            // dictionary yields.
            return missionTemplates.Values;
        }

        protected override string GetXmlFilePath()
        {
            return XML_FILE;
        }
    
        /// <inheritdoc />
        protected override void parseXml(XMLElement rootElement)
        {
            foreach (XMLNode missionEntryNode in rootElement.GetChildren(MISSION_ENTRY_NODE_NAME))
            {
                var id = missionEntryNode.AttributesMap[ID_ATTRIBUTE].IntValue();
                var name = missionEntryNode.AttributesMap[NAME_ATTRIBUTE].value;
                var description = missionEntryNode.AttributesMap[DESCRIPTION_ATTRIBUTE].value;
                var maxCompletions = missionEntryNode.AttributesMap[MAX_COMPLETIONS_ATTRIBUTE].IntValue();

                // ContainsChild and GetChild are members of XMLElement, so the node is cast before
                // the sections are read.
                var xmlElement = (XMLElement)missionEntryNode;
                List<Requirement> requirements;
                // A mission with no prerequisites gets an empty list rather than null, so
                // MissionTemplate always receives a list.
                if (xmlElement.ContainsChild(REQUIREMENTS_ELEMENT_NAME))
                {
                    var requirementElement = ((XMLElement)missionEntryNode).GetChild(REQUIREMENTS_ELEMENT_NAME);
                    requirements = createRequirements(requirementElement);
                }
                else
                {
                    requirements = new List<Requirement>();
                }
                
                var objectives = createObjectives(missionEntryNode);

                var rewards = createRewards(missionEntryNode);
                var template = new MissionTemplate(id, name, description, maxCompletions, objectives, requirements,
                    rewards);
                missionTemplates[id] = template;
            }
        }

        /// <summary>
        /// The type attribute of each requirement decides which other attributes are read:
        /// MISSION_COMPLETE needs mission_id and amount, and MIN_LEVEL needs level. For example,
        /// MISSION_COMPLETE with mission_id 4 and amount 2 becomes a requirement for 2 completions
        /// of mission 4. A type with no case adds nothing.
        /// </summary>
        private List<Requirement> createRequirements(XMLElement requirementsElement)
        {
            var requirements = new List<Requirement>();
            foreach (XMLNode requirementNode in requirementsElement.GetChildren(REQUIREMENT_ELEMENT_NAME))
            {
                var type = requirementNode.AttributesMap[TYPE_ATTRIBUTE_NAME].EnumValue<RequirementType>();
                switch (type)
                {
                    case RequirementType.MISSION_COMPLETE:
                        // mission_id is stored as given and not resolved against missionTemplates,
                        // so it may name a mission that appears later in the file.
                        var missionId = requirementNode.AttributesMap[MISSION_ID_ATTRIBUTE].IntValue();
                        var completions = requirementNode.AttributesMap[AMOUNT_ATTRIBUTE_NAME].IntValue();

                        requirements.Add(new MissionCompletedRequirement(missionId, completions));
                        break;
                    case RequirementType.MIN_LEVEL:
                        var minLevel = requirementNode.AttributesMap[MIN_LEVEL_ATTRIBUTE].IntValue();
                        requirements.Add(new MinLevelRequirement(minLevel));
                        break;
                }
            }

            return requirements;
        }

        /// <summary>
        /// Every reward needs a type and an amount. The amount is read before the switch, so even
        /// an entry of an unhandled type must carry one. Only GOLD and XP entries become rewards.
        /// </summary>
        private List<Reward> createRewards(XMLNode node)
        {
            var rewards = new List<Reward>();

            var rewardsElement = ((XMLElement)node).GetChild(REWARDS_ELEMENT_NAME);
        
            foreach (XMLNode rewardNode in rewardsElement.GetChildren(REWARD_ELEMENT_NAME))
            {
                var type = rewardNode.AttributesMap[TYPE_ATTRIBUTE_NAME].EnumValue<RewardType>();
                var amount = rewardNode.AttributesMap[AMOUNT_ATTRIBUTE_NAME].IntValue();
                switch(type)
                {
                    case RewardType.GOLD:
                        rewards.Add(new GoldReward(amount));
                        break;
                    case RewardType.XP:
                        rewards.Add(new XpReward(amount));
                        break;
                }
            }

            return rewards;
        }

        /// <summary>
        /// Objectives keep their XML order. Their id is read with ByteValue, unlike mission ids,
        /// which are read as ints.
        /// </summary>
        private List<ObjectiveTemplate> createObjectives(XMLNode node)
        {
            var objectivesElement = ((XMLElement)node).GetChild(OBJECTIVES_ELEMENT_NAME);
            var objectiveTemplates = new List<ObjectiveTemplate>();
            foreach (XMLNode objectiveNode in objectivesElement.GetChildren(OBJECTIVE_ELEMENT_NAME))
            {
                var id = objectiveNode.AttributesMap[ID_ATTRIBUTE].ByteValue();
                var description = objectiveNode.AttributesMap[DESCRIPTION_ATTRIBUTE].value;
                var completions = objectiveNode.AttributesMap[COMPLETIONS_ATTRIBUTE].IntValue();

                objectiveTemplates.Add(new ObjectiveTemplate(id, description, completions));
            }

            return objectiveTemplates;
        }

        public int Count()
        {
            // The number of distinct mission ids stored after parsing.
            return missionTemplates.Count;
        }
    }
}

/*
 * Builds the table of skill templates, keyed by skill id, from the skills XML resource. parseXml
 * reads each skill element's attributes, filling in defaults for the optional ones. It then uses
 * parseUseConditions and parseDurationEffects to read the skill's child elements. Which attributes
 * are present decides whether a node becomes a PhysicalSkill, a GenericHitSkill or a plain Skill.
 * HasUnlockedSkill and GetAllNonDefaultSkills answer queries against the filled table, so they
 * only give results after parsing has run.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.DuelingBlades.Skills.Effects;
using CalvoTra.DuelingBlades.Skills.Effects.DurationEffects;
using CalvoTra.DuelingBlades.Skills.UseConditions;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public class SkillDataImpl : XMLDataImpl, SkillData
    {
        private static readonly string SKILL_DATA_XML_FILE = "StaticData/skills";

        private static readonly string SKILL_FIELD_NODE_NAME = "skill";
        private static readonly string EFFECTS_FIELD_NODE_NAME = "effects";
        private static readonly string EFFECT_FIELD_NODE_NAME = "effect";

        private static readonly string ID_ATTRIBUTE_NAME = "id";
        private static readonly string NAME_ATTRIBUTE_NAME = "name";
        private static readonly string SKILL_ANIMATION_ATTRIBUTE_NAME = "skill_animation_name";
        private static readonly string HIT_ANIMATION_ATTRIBUTE_NAME = "hit_animation_name";
        private static readonly string SKILL_EXECUTION_TIME_ATTRIBUTE_NAME = "skill_execution_time";
        private static readonly string ATTACK_RANGE_ATTRIBUTE_NAME = "attack_range";
        private static readonly string ATTACK_ANGLE_ATTRIBUTE_NAME = "attack_angle";
        private static readonly string ATTACK_RANGE_ADD_ATTRIBUTE_NAME = "attack_range_add";
        private static readonly string ATTACK_ANGLE_ADD_ATTRIBUTE_NAME = "attack_angle_add";
        private static readonly string CRIT_ATTACK_ANGLE_ADD_ATTRIBUTE_NAME = "crit_attack_angle_add";
        private static readonly string SKILL_BEFORE_MOVEMENT_ATTRIBUTE_NAME = "before_movement";
        private static readonly string BLOCK_MOVEMENT_ATTRIBUTE_NAME = "block_movement";
        private static readonly string SKILL_TYPE_ATTRIBUTE_NAME = "skill_type";
        private static readonly string HIT_DELAY_ATTRIBUTE_NAME = "hit_delay";
        private static readonly string PLAYER_CLASS_ATTRIBUTE_NAME = "player_class";
        private static readonly string TEXTURE_ICON_ATTRIBUTE_NAME = "texture_icon_name";
        private static readonly string BUY_COST_ATTRIBUTE_NAME = "buy_cost";
        private static readonly string LEVEL_REQUIREMENT_ATTRIBUTE_NAME = "level_requirement";

        private static readonly string EFFECT_NAME_ATTRIBUTE_NAME = "name";
        private static readonly string EFFECT_DELAYED_ATTRIBUTE_NAME = "delayed";

        private static readonly string USE_CONDITIONS_ELEMENT = "use_conditions";
        private static readonly string CONDITION_EP_MIN_ELEMENT = "min_ep";
        private static readonly string CONDITION_HP_MAX_ELEMENT = "hp_max";
        private static readonly string CONDITION_NO_USE = "no_use";

        private static readonly int ATTACK_SKILL_ID = 1;

        private static readonly int CHARGE_SKILL_ID = 5;

        /// <summary>
        /// Skill ids at or above this value count as non-default in GetAllNonDefaultSkills.
        /// </summary>
        private static readonly int FIRST_NONDEFAULT_SKILL = 10000;

        private static readonly string DURATION_EFFECTS_NAME = "duration_effects";
        private static readonly string DURATION_EFFECT_ICON_ATTR = "icon";
        private static readonly string DESCRIPTION_ATTR = "description";
        private static readonly string DURATION_EFFECT_FX_ATTR = "fx";
        private static readonly string DURATION_EFFECT_FX_DELAY_ATTR = "delay";
        private static readonly string DURATION_EFFECT_ATTACK_FAN_ANGLE_MODIFICATOR_NAME = "attack_fan_angle_modificator";
        private static readonly string DURATION_EFFECT_MOVE_RANGE_MODIFICATOR_NAME = "move_range_modificator";
        private static readonly string DURATION_EFFECT_MOD_ATTR = "mod";
        private static readonly string DURATION_EFFECT_IMMOBILIZE_NAME = "immobilize";
        private static readonly string DURATION_EFFECT_HIDE_CHAR_NAME = "invisible";


        /// <summary>
        /// Filled by parseXml and exposed directly through SkillTemplates, so callers see and share
        /// the same dictionary.
        /// </summary>
        private readonly Dictionary<int, Skill> skillTemplates = new Dictionary<int, Skill>();
        public Dictionary<int, Skill> SkillTemplates
        {
            get
            {
                return skillTemplates;
            }
        }

        /// <summary>
        /// Matches the level exactly rather than checking "at or below". With a skill for this
        /// class that needs level 5, newLevel 5 returns true but newLevel 6 returns false. The scan
        /// stops at the first match and returns false for an empty table.
        /// </summary>
        public bool HasUnlockedSkill(PlayerClass playerClass, byte newLevel)
        {
            bool hasUnlockedSkill = false;
            foreach (Skill skill in skillTemplates.Values)
            {
                if (skill.PlayerClass == playerClass && skill.LevelRequirement == newLevel)
                {
                    hasUnlockedSkill = true;
                    break;
                }
            }

            return hasUnlockedSkill;
        }

        /// <summary>
        /// Id 9999 is left out and 10000 is included. The Where filter is lazy, so it runs over the
        /// dictionary's contents at the time the result is enumerated.
        /// </summary>
        public IEnumerable<Skill> GetAllNonDefaultSkills()
        {
            return System.Linq.Enumerable.Where(skillTemplates.Values, s => s.SkillId >= FIRST_NONDEFAULT_SKILL);
        }

        public SkillDataImpl(XMLParser xmlParser) : base(xmlParser)
        {
        }

        protected override string GetXmlFilePath()
        {
            return SKILL_DATA_XML_FILE;
        }

        /// <summary>
        /// Each skill element adds one entry. Attributes read without a ContainsKey check (id,
        /// name, description, player_class, texture_icon_name) are expected on every skill node.
        /// </summary>
        protected override void parseXml(XMLElement rootElement)
        {
            IEnumerable<XMLNode> skillNodes = rootElement.GetChildren(SKILL_FIELD_NODE_NAME);
            foreach (XMLNode skillNode in skillNodes)
            {
                int skillId = skillNode.AttributesMap[ID_ATTRIBUTE_NAME].IntValue();
                string skillName = skillNode.AttributesMap[NAME_ATTRIBUTE_NAME].value;
                string description = skillNode.AttributesMap[DESCRIPTION_ATTR].value;
                // A missing animation name is stored as an empty string rather than null.
                string skillAnimationName = skillNode.AttributesMap.ContainsKey(SKILL_ANIMATION_ATTRIBUTE_NAME) ? skillNode.AttributesMap[SKILL_ANIMATION_ATTRIBUTE_NAME].value : string.Empty;
                // When skill_execution_time is absent the skill keeps 1300.
                float skillExecutionTime = 1300;
                if (skillNode.AttributesMap.ContainsKey(SKILL_EXECUTION_TIME_ATTRIBUTE_NAME))
                {
                    skillExecutionTime = skillNode.AttributesMap[SKILL_EXECUTION_TIME_ATTRIBUTE_NAME].FloatValue();
                }

                PlayerClass playerClass = skillNode.AttributesMap[PLAYER_CLASS_ATTRIBUTE_NAME].EnumValue<PlayerClass>();

                // buy_cost defaults to 0 and level_requirement to 1 when they are absent.
                int buyCost = 0;
                if (skillNode.AttributesMap.ContainsKey(BUY_COST_ATTRIBUTE_NAME))
                {
                    buyCost = skillNode.AttributesMap[BUY_COST_ATTRIBUTE_NAME].IntValue();
                }
            
                int levelRequirement = 1;
                if (skillNode.AttributesMap.ContainsKey(LEVEL_REQUIREMENT_ATTRIBUTE_NAME))
                {
                    levelRequirement = skillNode.AttributesMap[LEVEL_REQUIREMENT_ATTRIBUTE_NAME].IntValue();
                }

                string textureIconName = skillNode.AttributesMap[TEXTURE_ICON_ATTRIBUTE_NAME].value;

                Skill skillTemplate;

                // Both helpers scan this node's child elements. Use conditions always come back as
                // an object, while duration effects may be null.
                SkillUseCondition useConditions = parseUseConditions(skillNode);
                SkillDurationEffects durationEffects = parseDurationEffects(skillNode);

                bool beforeMovement = false;
                bool blockMovement = false;
                if (skillNode.AttributesMap.ContainsKey(SKILL_BEFORE_MOVEMENT_ATTRIBUTE_NAME))
                {
                    beforeMovement = skillNode.AttributesMap[SKILL_BEFORE_MOVEMENT_ATTRIBUTE_NAME].BoolValue();
                }

                if (skillNode.AttributesMap.ContainsKey(BLOCK_MOVEMENT_ATTRIBUTE_NAME))
                {
                    blockMovement = skillNode.AttributesMap[BLOCK_MOVEMENT_ATTRIBUTE_NAME].BoolValue();
                }
            
                // hit_animation_name is what separates hit skills from plain ones. Without it,
                // skill_type, the attack attributes and hit_delay are never read, and the node
                // becomes a plain Skill.
                if (skillNode.AttributesMap.ContainsKey(HIT_ANIMATION_ATTRIBUTE_NAME))
                {
                    string hitAnimationName = skillNode.AttributesMap[HIT_ANIMATION_ATTRIBUTE_NAME].value;

                    float delay = 0.0f;
                    if (skillNode.AttributesMap.ContainsKey(HIT_DELAY_ATTRIBUTE_NAME))
                    {
                        delay = skillNode.AttributesMap[HIT_DELAY_ATTRIBUTE_NAME].FloatValue();
                    }

                    // A hit skill with skill_type becomes a PhysicalSkill; one without it becomes
                    // a GenericHitSkill, which has no range or angle data.
                    if (skillNode.AttributesMap.ContainsKey(SKILL_TYPE_ATTRIBUTE_NAME))
                    {
                        SkillType skillType = skillNode.AttributesMap[SKILL_TYPE_ATTRIBUTE_NAME].EnumValue<SkillType>();
                        // Range and angle stay at -1 when their attributes are absent. The three
                        // modifiers default to 0.
                        float attackRange = -1;
                        short attackAngle = -1;
                        float attackRangeModificator = 0;
                        short attackAngleModificator = 0;
                        short critAttackAngleModificator = 0;

                        if (skillNode.AttributesMap.ContainsKey(ATTACK_RANGE_ATTRIBUTE_NAME))
                        {
                            attackRange = skillNode.AttributesMap[ATTACK_RANGE_ATTRIBUTE_NAME].FloatValue();
                        }

                        if (skillNode.AttributesMap.ContainsKey(ATTACK_ANGLE_ATTRIBUTE_NAME))
                        {
                            // attack_angle is parsed as an int and then narrowed to short.
                            attackAngle = (short)skillNode.AttributesMap[ATTACK_ANGLE_ATTRIBUTE_NAME].IntValue();
                        }

                        if (skillNode.AttributesMap.ContainsKey(ATTACK_RANGE_ADD_ATTRIBUTE_NAME))
                        {
                            attackRangeModificator = skillNode.AttributesMap[ATTACK_RANGE_ADD_ATTRIBUTE_NAME].FloatValue();
                        }

                        if (skillNode.AttributesMap.ContainsKey(ATTACK_ANGLE_ADD_ATTRIBUTE_NAME))
                        {
                            // This modifier and the crit one are parsed as floats and cast to
                            // short, which drops the fraction toward zero: 12.7 becomes 12 and
                            // -3.9 becomes -3.
                            attackAngleModificator = (short)skillNode.AttributesMap[ATTACK_ANGLE_ADD_ATTRIBUTE_NAME].FloatValue();
                        }

                        if (skillNode.AttributesMap.ContainsKey(CRIT_ATTACK_ANGLE_ADD_ATTRIBUTE_NAME))
                        {
                            critAttackAngleModificator = (short)skillNode.AttributesMap[CRIT_ATTACK_ANGLE_ADD_ATTRIBUTE_NAME].FloatValue();
                        }

                        // The constructor arguments are positional, so range comes before its
                        // modifier, followed by angle, its modifier and the crit modifier.
                        skillTemplate = new PhysicalSkill(skillId,
                                                          skillName,
                                                          description,
                                                          skillAnimationName,
                                                          skillExecutionTime,
                                                          useConditions,
                                                          playerClass,
                                                          textureIconName,
                                                          buyCost,
                                                          levelRequirement,
                                                          durationEffects,
                                                          hitAnimationName,
                                                          delay,
                                                          skillType,
                                                          attackRange,
                                                          attackRangeModificator,
                                                          attackAngle,
                                                          attackAngleModificator,
                                                          critAttackAngleModificator,
                                                          beforeMovement,
                                                          blockMovement);
                    }
                    else
                    {
                        skillTemplate = new GenericHitSkill(skillId,
                                                            skillName,
                                                            description,
                                                            skillAnimationName,
                                                            skillExecutionTime,
                                                            useConditions,
                                                            playerClass,
                                                            textureIconName,
                                                            buyCost,
                                                            levelRequirement,
                                                            durationEffects,
                                                            hitAnimationName,
                                                            delay,
                                                            beforeMovement,
                                                            blockMovement);
                    }
                }
                else
                {
                    // A plain Skill gets no hit animation, hit delay or attack geometry.
                    skillTemplate = new Skill(skillId,
                                              skillName,
                                              description,
                                              skillAnimationName,
                                              skillExecutionTime,
                                              useConditions,
                                              playerClass,
                                              textureIconName,
                                              buyCost,
                                              levelRequirement,
                                              durationEffects,
                                              beforeMovement,
                                              blockMovement);
                }

                // Assigning by indexer means a repeated id replaces the earlier skill instead of
                // throwing, so the last node with that id wins.
                skillTemplates[skillId] = skillTemplate; 
            }
        }

        /// <summary>
        /// Returns null when the skill node has no duration_effects child. Otherwise it returns an
        /// object carrying that child's icon, description, fx and delay, plus one effect per
        /// recognised grandchild.
        /// </summary>
        private SkillDurationEffects parseDurationEffects(XMLNode node) 
        {
            SkillDurationEffects durationEffects = null;
            foreach (XMLNode child in node.Children) 
            {
                // As soon as one duration_effects block has been built, the next loop pass returns
                // it. Only the first matching child is used.
                if (durationEffects != null) 
                {
                    return durationEffects;
                }
            
                // XMLNode.value is compared against element names here to find the child.
                if (child.value.Equals(DURATION_EFFECTS_NAME)) 
                {
                    // All four attributes are read without a ContainsKey check, so a
                    // duration_effects element needs icon, description, fx and delay.
                    string iconAssetName = child.AttributesMap[DURATION_EFFECT_ICON_ATTR].value;
                    string description = child.AttributesMap[DESCRIPTION_ATTR].value;
                    string fxAssetName = child.AttributesMap[DURATION_EFFECT_FX_ATTR].value;
                    float fxDelay = child.AttributesMap[DURATION_EFFECT_FX_DELAY_ATTR].FloatValue();

                    durationEffects = new SkillDurationEffects( iconAssetName, description, fxAssetName, fxDelay);
                    // Effects are added in document order. Elements with other names are skipped.
                    foreach (XMLNode effectNode in child.Children) 
                    {
                        if (effectNode.value.Equals(DURATION_EFFECT_ATTACK_FAN_ANGLE_MODIFICATOR_NAME)) 
                        {
                            float mod = effectNode.AttributesMap[DURATION_EFFECT_MOD_ATTR].FloatValue();
                            // attack_fan_angle_modificator and move_range_modificator each need a
                            // mod attribute; immobilize and invisible take none.
                            durationEffects.Effects.Add(new AttackFanAngleModDurationEffect(mod));
                        } 
                        else if (effectNode.value.Equals(DURATION_EFFECT_MOVE_RANGE_MODIFICATOR_NAME)) 
                        {
                            float mod = effectNode.AttributesMap[DURATION_EFFECT_MOD_ATTR].FloatValue();
                            durationEffects.Effects.Add(new MoveRangeModDurationEffect(mod));
                        } 
                        else if (effectNode.value.Equals(DURATION_EFFECT_IMMOBILIZE_NAME)) 
                        {
                            durationEffects.Effects.Add(new ImmobilizeDurationEffect());
                        } 
                        else if (effectNode.value.Equals(DURATION_EFFECT_HIDE_CHAR_NAME)) 
                        {
                            durationEffects.Effects.Add(new HideCharDurationEffect());
                        }
                    }
                }
            }
        
            return durationEffects;
        }

        /// <summary>
        /// Always returns an AndSkillUseCondtition, which has no conditions when the node has no
        /// use_conditions child. Every use_conditions child found adds to the same combined
        /// condition, and unrecognised condition elements are ignored.
        /// </summary>
        private SkillUseCondition parseUseConditions(XMLNode node) 
        {
            AndSkillUseCondtition andSkillUseCondtition = new AndSkillUseCondtition();
            foreach (XMLNode child in node.Children) 
            {
                if (child.value.Equals(USE_CONDITIONS_ELEMENT)) 
                {
                    foreach (XMLNode conditionChild in child.Children) 
                    {
                        if (conditionChild.value.Equals(CONDITION_EP_MIN_ELEMENT)) 
                        {
                            // The number comes from the first child's value, i.e. the element's
                            // text, not from an attribute. int.Parse throws if that text is not an
                            // integer.
                            string minEpStr = conditionChild.Children[0].value;
                            int minEp = int.Parse(minEpStr);
                            andSkillUseCondtition.AddCondition(new MinEpSkillUseCondition(minEp));
                        }
                        else if (conditionChild.value.Equals(CONDITION_HP_MAX_ELEMENT)) 
                        {
                            string maxHpStr = conditionChild.Children[0].value;
                            int maxHp = int.Parse(maxHpStr);
                            andSkillUseCondtition.AddCondition(new MaxHpSkillUseCondition(maxHp));
                        } 
                        else if (conditionChild.value.Equals(CONDITION_NO_USE)) 
                        {
                            // no_use carries no value and is added as a condition with no
                            // argument.
                            andSkillUseCondtition.AddCondition(new NoUseCondition());
                        }
                    }
                }
            }

            return andSkillUseCondtition;
        }
    }
}

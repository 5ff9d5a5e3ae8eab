/*
 * Loads animation templates from an XML file into three lookups: common animations for every
 * class, common animations per class, and per-class maps from skill id to skill animation
 * templates. parseXml reads root animation elements first, then animation_group elements keyed by
 * their player_class attribute, then root skill_animation elements. The root skill animations are
 * copied into every class map that already exists, so they must be read after the groups. One
 * skill_animation element can yield several templates when its skill_id attribute lists several
 * ids.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.UnityCommons.XML;
using UnityEngine;

public partial interface AnimationTemplateData : IXMLData
{
    /// <summary>
    /// Get common animations for all <see cref="PlayerClass"/>.
    /// </summary>
    List<CommonAnimationTemplate> GetCommonAnimationTemplates();

    /// <summary>
    /// Get animations that are for <see cref="CreatureSkillBarData.SelectedSkillIndex"/>, specific to the class.
    /// </summary>
    IEnumerable<SkillAnimationTemplate> GetSkillAnimationTemplate(PlayerClass playerClass, int skillId);

    /// <summary>
    /// Gets common animations for the given class.
    /// </summary>
    List<CommonAnimationTemplate> GetCommonClassAnimationTemplates(PlayerClass playerClass);
}

public class AnimationTemplateDataImpl : XMLDataImpl, AnimationTemplateData
{
    private static readonly string ANIMATIONS_TEMPLATE_DATA_XML_FILE = "StaticData/animations";
    //attributes
    private static readonly string PLAYER_CLASS_ATTRIBUTE_NAME = "player_class";
    //elements
    private static readonly string ANIMATION_ELEMENT_NAME = "animation";
    private static readonly string SKILL_ANIMATION_ELEMENT_NAME = "skill_animation";
    private static readonly string ANIMATION_GROUP_ELEMENT_NAME = "animation_group";
    private static readonly string SKILL_ID_ELEMENT_NAME = "skill_id";
    private static readonly string NAME_ATTRIBUTE_NAME = "name";
    private static readonly string HIT_NAME_ATTRIBUTE_NAME = "hit_name";

    /// <summary>
    /// Goes up by one per animation or skill_animation element parsed, not per template, so an
    /// element listing three skill ids adds one.
    /// </summary>
    private int count;
    /// <summary>
    /// <see cref="CommonAnimationTemplate"/>s for all <see cref="PlayerClass"/>es.
    /// </summary>
    private readonly List<CommonAnimationTemplate> CommonAnimationTemplates = new List<CommonAnimationTemplate>();
    /// <summary>
    /// <see cref="CommonAnimationTemplate"/>s for each <see cref="PlayerClass"/>.
    /// </summary>
    private readonly Dictionary<PlayerClass, List<CommonAnimationTemplate>> CommonClassAnimationTemplates =
        new Dictionary<PlayerClass, List<CommonAnimationTemplate>>();
    /// <summary>
    /// <see cref="SkillAnimationTemplate"/>s for each <see cref="PlayerClass"/> and Skill Id.
    /// </summary>
    private readonly Dictionary<PlayerClass, Dictionary<int, List<SkillAnimationTemplate>>> SkillAnimationTemplates =
        new Dictionary<PlayerClass, Dictionary<int, List<SkillAnimationTemplate>>>();

    public AnimationTemplateDataImpl(XMLParser xmlParser) : base(xmlParser)
    {
    }

    protected override string GetXmlFilePath()
    {
        return ANIMATIONS_TEMPLATE_DATA_XML_FILE;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by a caller alter the parsed data.
    /// </summary>
    public List<CommonAnimationTemplate> GetCommonAnimationTemplates()
    {
        return this.CommonAnimationTemplates;
    }

    public IEnumerable<SkillAnimationTemplate> GetSkillAnimationTemplate(PlayerClass playerClass, int skillId)
    {
        Debug.Log("PlayerClass : " + playerClass + " : " + skillId);
        // Both lookups use the indexer, so a class with no skill animations, or a skill id with
        // none, throws KeyNotFoundException.
        return this.SkillAnimationTemplates[playerClass][skillId];
    }

    public List<CommonAnimationTemplate> GetCommonClassAnimationTemplates(PlayerClass playerClass)
    {
        // Throws KeyNotFoundException for a class that had no animation_group element.
        return this.CommonClassAnimationTemplates[playerClass];
    }

    protected override void parseXml(XMLElement rootElement)
    {
        foreach (XMLNode animationNode in rootElement.GetChildren(ANIMATION_ELEMENT_NAME))
        {
            CommonAnimationTemplates.Add(CreateCommonAnimationTemplate(animationNode));
            count++;
        }
        // Several groups for the same class merge into one list and one skill map, because
        // existing entries are reused.
        foreach (XMLNode animationGroupNode in rootElement.GetChildren(ANIMATION_GROUP_ELEMENT_NAME))
        {
            var animationGroupElement = (XMLElement) animationGroupNode;
            var playerClass =
                animationGroupNode.AttributesMap[PLAYER_CLASS_ATTRIBUTE_NAME].EnumValue<PlayerClass>();
            List<CommonAnimationTemplate> classCommonAnimationTemplates;
            if (!CommonClassAnimationTemplates.ContainsKey(playerClass))
            {
                CommonClassAnimationTemplates[playerClass] = classCommonAnimationTemplates =
                    new List<CommonAnimationTemplate>();
            }
            else
            {
                classCommonAnimationTemplates = CommonClassAnimationTemplates[playerClass];
            }
            foreach (XMLNode animationNode in animationGroupElement.GetChildren(ANIMATION_ELEMENT_NAME))
            {
                classCommonAnimationTemplates.Add(CreateCommonAnimationTemplate(animationNode));
                count++;
            }
            foreach (XMLNode skillAnimationNode in animationGroupElement.GetChildren(SKILL_ANIMATION_ELEMENT_NAME))
            {
                Dictionary<int, List<SkillAnimationTemplate>> skillTemplates;
                // The class map is created before parsing, so the templates can be stored in it.
                if (!SkillAnimationTemplates.ContainsKey(playerClass))
                {
                    SkillAnimationTemplates[playerClass] = skillTemplates =
                        new Dictionary<int, List<SkillAnimationTemplate>>();
                }
                else
                {
                    skillTemplates = SkillAnimationTemplates[playerClass];
                }
                // The template goes only into this group's class map.
                foreach (SkillAnimationTemplate sat in CreateSkillAnimationTemplate(skillAnimationNode))
                {
                    List<SkillAnimationTemplate> lsat;
                    // Templates sharing a skill id are appended to one list, so a lookup can
                    // return several animations for a skill.
                    if (!skillTemplates.TryGetValue(sat.SkillId, out lsat))
                    {
                        lsat = new List<SkillAnimationTemplate>();
                        skillTemplates[sat.SkillId] = lsat;
                    }
                    lsat.Add(sat);
                }
                count++;
            }
        }
        //animation is also considered one for no-specific player class,and for male/female
        foreach (XMLNode skillAnimationNode in rootElement.GetChildren(SKILL_ANIMATION_ELEMENT_NAME))
        {
            // Only reaches classes whose skill map was made in the group loop above; if no group
            // held a skill_animation, these templates are stored nowhere.
            ParseAnimationNOde(skillAnimationNode);
            count++;
        }
    }

    private void ParseAnimationNOde(XMLNode animationNode)
    {
        foreach (SkillAnimationTemplate sat in CreateSkillAnimationTemplate(animationNode))
        {
            // The same template instance is added to every class map, not a copy per class.
            foreach (Dictionary<int, List<SkillAnimationTemplate>> data in this.SkillAnimationTemplates.Values)
            {
                List<SkillAnimationTemplate> lsat;
                if (data.ContainsKey(sat.SkillId))
                {
                    lsat = data[sat.SkillId];
                }
                else
                {
                    var newList = new List<SkillAnimationTemplate>();
                    data[sat.SkillId] = newList;
                    lsat = newList;
                }
                lsat.Add(sat);
            }
        }
    }

    private CommonAnimationTemplate CreateCommonAnimationTemplate(XMLNode animationNode)
    {
        // The name attribute is required; the indexer throws if it is missing.
        return new CommonAnimationTemplate(animationNode.AttributesMap[NAME_ATTRIBUTE_NAME].value);
    }

    public IEnumerable<SkillAnimationTemplate> CreateSkillAnimationTemplate(
        XMLNode skillAnimationNode)
    {
        var animations = new List<SkillAnimationTemplate>();
        string name = skillAnimationNode.AttributesMap[NAME_ATTRIBUTE_NAME].value;
        string skillId = skillAnimationNode.AttributesMap[SKILL_ID_ELEMENT_NAME].value;
        // For skill_id "3,7" the split gives "3" and "7", so two templates are built with ids 3
        // and 7 and the same name and hit name; an empty part, as in "3,", makes int.Parse throw.
        string[] skillIds = skillId.Split(new char[] {','});
        // hit_name is optional and stays an empty string when absent.
        string hitName = string.Empty;
        if (skillAnimationNode.AttributesMap.ContainsKey(HIT_NAME_ATTRIBUTE_NAME))
        {
            hitName = skillAnimationNode.AttributesMap[HIT_NAME_ATTRIBUTE_NAME].value;
        }
        foreach (string i in skillIds)
        {
            int intId = int.Parse(i);
            animations.Add(new SkillAnimationTemplate(name, intId, hitName));
        }
        return animations;
    }

    public int Count()
    {
        return count;
    }
}

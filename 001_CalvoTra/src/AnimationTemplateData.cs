using System.Collections.Generic;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;

/// <summary>
/// Animation templates: common ones, per class, and per skill.
/// </summary>
public interface AnimationTemplateData
{
    List<CommonAnimationTemplate> GetCommonAnimationTemplates();
    List<CommonAnimationTemplate> GetCommonClassAnimationTemplates(PlayerClass playerClass);
    IEnumerable<SkillAnimationTemplate> GetSkillAnimationTemplate(PlayerClass playerClass, int skillId);

    int Count();
}

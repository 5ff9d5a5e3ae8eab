/*
 * Plain data describing animation files to load: common animations need only a file name, and
 * skill animations add the skill id and an optional hit animation for targets.
 */
namespace CalvoTra.DuelingBlades.Player.Animation
{
    public abstract class AnimationTemplate
    {
        public readonly string AnimationFileName;

        public AnimationTemplate(string animationFileName)
        {
            AnimationFileName = animationFileName;
        }
    }

    public class CommonAnimationTemplate : AnimationTemplate
    {
        public CommonAnimationTemplate(string animationFileName)
            : base(animationFileName)
        {
        }
    }

    public class SkillAnimationTemplate : AnimationTemplate
    {
        public readonly int SkillId;
        /// <summary>
        /// An empty string means the loader adds no hit animation to the other creatures.
        /// </summary>
        public readonly string HitAnimationName;

        public SkillAnimationTemplate(string animationFileName, int skillId, string hitAnimationFileName)
            : base(animationFileName)
        {
            SkillId = skillId;
            HitAnimationName = hitAnimationFileName;
        }
    }
}

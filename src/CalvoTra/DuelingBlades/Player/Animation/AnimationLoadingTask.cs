/*
 * Adapts an AnimationLoader to the loading-task interfaces. Run starts loading battle animations
 * for the given creatures, Progress polls the loader's Update, and the post-loading step attaches
 * the loaded clips. Reading Progress has side effects, since each read logs and may show error
 * popups.
 */
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.UnityCommons.Util.Loading;

namespace CalvoTra.DuelingBlades.Player.Animation
{
    public class AnimationLoadingTask : ILoadingTask, IPostLoadingTask, IProgressLoadingTask
    {
        private readonly AnimationLoader animationLoader;
        private readonly GameCreature[] creatures;

        public AnimationLoadingTask(AnimationLoader animationLoader, params GameCreature[] creatures)
        {
            this.animationLoader = animationLoader;
            this.creatures = creatures;
        }

        public void Run()
        {
            animationLoader.LoadBattleAnimations(creatures);
        }

        public float Progress
        {
            get { return animationLoader.Update(); }
        }

        public void StartPostLoadingTask()
        {
            animationLoader.AttachAnimations();
        }
    }
}

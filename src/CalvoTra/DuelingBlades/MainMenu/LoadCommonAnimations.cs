/*
 * Loads the player's shared animations during a loading screen through the animation loader. Run
 * starts the load, and Progress asks the loader for its state. StartPostLoadingTask attaches the
 * loaded clips, unloads them from the loader, and then cross-fades the player's creature to an
 * idle clip.
 */
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.UnityCommons.Util.Loading;

namespace CalvoTra.DuelingBlades.MainMenu
{
    public class LoadCommonAnimations : ILoadingTask, IPostLoadingTask, IProgressLoadingTask
    {
        private readonly AnimationLoader animationLoader;
        private readonly GamePlayer gamePlayer;

        public LoadCommonAnimations(AnimationLoader animationLoader, GamePlayer gamePlayer)
        {
            this.animationLoader = animationLoader;
            this.gamePlayer = gamePlayer;
        }

        public void Run()
        {
            animationLoader.LoadCommonAnimations(gamePlayer);
        }

        public float Progress
        {
            get
            {
                // Every read of Progress calls Update on the loader, so this getter does whatever
                // Update does rather than just returning a stored value.
                return animationLoader.Update();
            }
        }

        public void StartPostLoadingTask()
        {
            animationLoader.AttachAnimations();
            animationLoader.UnloadAnimations();
            // The cross-fade runs last, after the attach and unload calls, and it needs an
            // Animation component on the creature's game object.
            gamePlayer.CreatureGameObject.GetComponent<UnityEngine.Animation>().CrossFade("novice_changeidle");
        }
    }
}

/*
 * Wraps one animation asset bundle download. The clip can be read once the download is done, and
 * the bundle can be unloaded unless it has been pinned. Reading the clip records its name, which
 * is later needed to remove the clip from an Animation component.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Animation
{
    public class AnimationAsset
    {
        public readonly WWW WWW;

        /// <summary>
        /// Empty until GetAnimationClip succeeds; DetachAnimations in the loader looks clips up by
        /// this name.
        /// </summary>
        public string AnimationClipName;
        /// <summary>
        /// Set to false for assets that must survive UnloadAnimations, such as the active player's
        /// common animations.
        /// </summary>
        public bool CanUnload = true;

        public AnimationAsset(WWW www)
        {
            WWW = www;
        }

        public void Unload()
        {
            if(CanUnload)
            {
                // Passing true to AssetBundle.Unload also destroys the objects already loaded from
                // the bundle, including the clip.
                WWW.assetBundle.Unload(true);
            }
            else 
            {
                Debug.LogError("Attempted to unload animation asset that can't be unloaded!");
            }
        }

        /// <summary>
        /// Returns null and logs an error if the download has not finished. Otherwise it reads the
        /// clip from the bundle's main asset, cast to AnimationsHolder.
        /// </summary>
        public AnimationClip GetAnimationClip()
        {
            AnimationClip animationClip = null;
            Debug.Log("WWW INFO: " + WWW.isDone + " progress: " + WWW.progress + " error?: " + WWW.error);
            if (WWW.isDone)
            {
                
                animationClip = ((AnimationsHolder)WWW.assetBundle.mainAsset).animation;
                AnimationClipName = animationClip.name;
            }
            else
            {
                Debug.LogError("Attempted to read animation clip before finishing the download! progress: " + WWW.progress);
            }

            return animationClip;
        }
    }
}

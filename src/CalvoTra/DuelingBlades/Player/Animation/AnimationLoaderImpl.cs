/*
 * Loads animation clips from locally cached asset bundles and attaches them to creatures'
 * Animation components. Each bundle is cached by name in animationAssets, so a clip needed by
 * several creatures is downloaded once and shared. Each creature or GameObject gets an
 * AnimationGroup listing the assets it needs. The expected order is: LoadBattleAnimations or
 * another load call, then poll Update until progress reaches 1, then AttachAnimations, and later
 * UnloadAnimations. UnloadAnimations detaches clips, unloads bundles not pinned by CanUnload, and
 * clears all groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Popup_Window;
using CalvoTra.DuelingBlades.Popup_Window.Options;
using CalvoTra.UnityCommons.Util;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Animation
{
    public class AnimationLoaderImpl : AnimationLoader
    {
        private const string
            ASSETBUNDLE_URL_CONFIG_NAME = "ASSET_BUNDLE_URL",
            ANIMATIONS_POST_PATH = "assetbundles/animations/",
            PATH_POSTFIX = ".assetbundle";

        public AnimationTemplateData animationTemplateData;
        public PopupService popupService;
	    public CharactersDataContainer charactersDataContainer;

        /// <summary>
        /// Cache shared by all groups, keyed by full animation name (gender prefix included).
        /// Pinned entries stay here across UnloadAnimations and are reused by later loads.
        /// </summary>
        private readonly Dictionary<string, AnimationAsset> animationAssets = new Dictionary<string, AnimationAsset>();
        private readonly List<AnimationGroup> animationGroups = new List<AnimationGroup>();


        /// <summary>
        /// Only adds clips the creature's Animation component does not already have. The active
        /// player's assets are pinned so they are kept after unloading.
        /// </summary>
        private void LoadCommonAnimations(CharacterAnimationGroup animationGroup)
        {
            GameCreature owner = animationGroup.Owner;
            foreach (CommonAnimationTemplate animationTemplate in this.animationTemplateData.GetCommonAnimationTemplates())
			{
				string animationName = GetAnimationName(owner.GetGender(), animationTemplate.AnimationFileName);
				Debug.Log("Loading animation name: " + animationName);

                if(animationGroup.RequiresAnimation(animationName)) 
                {
                    AnimationAsset animationAsset = GetAnimationAsset(animationName);
                    if(charactersDataContainer.ActivePlayer == owner)
                    {
                        animationAsset.CanUnload = false;
                    }

                    animationGroup.AnimationAssets.Add(animationAsset);
                }
			}
        }

        /// <summary>
        /// Adds every class-specific clip without checking whether the component already has it.
        /// </summary>
        private void LoadCommonClassAnimations(CharacterAnimationGroup animationGroup)
        {
            foreach (CommonAnimationTemplate animationTemplate in animationTemplateData.GetCommonClassAnimationTemplates(animationGroup.Owner.GetEquippedClass()))
			{
				string animationName = GetAnimationName(animationGroup.Owner.GetGender(), animationTemplate.AnimationFileName);
				animationGroup.AnimationAssets.Add(GetAnimationAsset(animationName));
			}
        }

        private AnimationAsset GetAnimationAsset(string animationName)
        {
            AnimationAsset animationAsset;
            if (animationAssets.ContainsKey(animationName))
            {
                animationAsset = animationAssets[animationName];
            }
            else
            {
                animationAssets[animationName] = animationAsset = CreateAnimationAsset(animationName);
            }

            return animationAsset;
        }

        /// <summary>
        /// The name is the gender's name in lower case, an underscore, then the file name, so each
        /// gender loads its own bundle.
        /// </summary>
        private string GetAnimationName(Gender gender, string animationName) 
        {
            return gender.ToString().ToLower() + "_" + animationName;
        }

        private AnimationAsset CreateAnimationAsset(string animationName)
        {
            int version = GameConfig.GetAssetBundleVersion(animationName + "_animation");
            string uri = animationName + "_animation_" + version;


            Debug.Log("Attempting to load animation name: " + uri);

            string path = uri + PATH_POSTFIX;
            WWW www = new WWW("file:///" + CacheUtil.GetCacheDataPath() + ANIMATIONS_POST_PATH + path);    
            return new AnimationAsset(www);
        }

        /// <summary>
        /// Loads clips for any GameObject outside a battle. The group has no owner, and no
        /// existing-clip check is done.
        /// </summary>
        public void ForceLoadAnimations(Gender gender, GameObject characterGameObject, params string[] animationFileNames)
        {
            AnimationGroup animationGroup = new AnimationGroup(characterGameObject.GetComponent<UnityEngine.Animation>());
            animationGroups.Add(animationGroup);
            foreach (string animationFileName in animationFileNames)
            {
                string animationName = GetAnimationName(gender, animationFileName);
                AnimationAsset animationAsset = GetAnimationAsset(animationName);
                animationGroup.AnimationAssets.Add(animationAsset);
            }
        }

        public void LoadCommonAnimations(GameCreature gameCreature) 
        {
            CharacterAnimationGroup animationGroup = new CharacterAnimationGroup(gameCreature);
            animationGroups.Add(animationGroup);
            LoadCommonAnimations(animationGroup);
        }

        /// <summary>
        /// Logs an error if groups from an earlier load remain, but continues and loads for them
        /// again along with the new creatures.
        /// </summary>
        public void LoadBattleAnimations(params GameCreature[] gameCreatures)
        {
            if (animationGroups.Count > 0)
            {
                Debug.LogError("Attempted to load animations before unloading previous set...");
            }

            // All groups are added before any loading, because LoadSkillAnimations pushes hit
            // animations into the other groups and needs them all present.
            foreach (GameCreature gameCreature in gameCreatures)
            {
                animationGroups.Add(new CharacterAnimationGroup(gameCreature));
            }

            foreach (CharacterAnimationGroup animationGroup in animationGroups)
            {
                LoadCommonAnimations(animationGroup);
                LoadCommonClassAnimations(animationGroup);
                LoadSkillAnimations(animationGroup, animationGroups);
            }
        }

        public void AttachAnimations()
        {
            Debug.Log("Calling attach animations: " + animationGroups.Count);
            foreach (AnimationGroup animationGroup in animationGroups)
            {
				// A failure in one group shows an error popup whose button quits the application;
				// the remaining groups are still attached.
				try{
					animationGroup.AttachAnimations();
				}
				catch(NullReferenceException e)
				{
					popupService.DisplayError("There was an error loading your character. Please contact support. " + '\n' + e.Message, new ErrorPopupButtonOption());
				}
            }
        }

        public void UnloadAnimations()
        {
            List<string> assetsToRemove = new List<string>();
            foreach (AnimationGroup animationGroup in animationGroups)
            {
                // Clips are removed from components before their bundles are unloaded, so no
                // component keeps a clip from an unloaded bundle.
                animationGroup.DetachAnimations();
            }
            

            foreach (KeyValuePair<string, AnimationAsset> kvPair in animationAssets)
            {
                if(kvPair.Value.CanUnload) 
                {
                    // Keys are collected and removed after the loop, because the dictionary cannot
                    // be changed while it is being enumerated.
                    assetsToRemove.Add(kvPair.Key);
                    kvPair.Value.Unload();
                }
            }

            foreach (string assetToRemove in assetsToRemove)
            {
                animationAssets.Remove(assetToRemove);
            }

            animationGroups.Clear();
        }

        /// <summary>
        /// For each equipped skill, adds the owner's skill clips. When a template names a hit
        /// animation, it also adds that hit clip to every other group, using each group owner's own
        /// gender.
        /// </summary>
        private void LoadSkillAnimations(CharacterAnimationGroup animationGroup, List<AnimationGroup> animationGroups)
        {
            GameCreature owner = animationGroup.Owner;
            int[] skillIds = owner.GetEquippedSkillIds();
            foreach (int skillId in skillIds)
            {
				Debug.Log("Animation group loading skill: " + animationGroup.Owner.Name + " vs " + skillId);
                IEnumerable<SkillAnimationTemplate> skillAnimationTemplates = animationTemplateData.GetSkillAnimationTemplate(owner.GetEquippedClass(), skillId);
				
				foreach (SkillAnimationTemplate skillAnimationTemplate in skillAnimationTemplates)
				{
					string animationName = GetAnimationName(owner.GetGender(), skillAnimationTemplate.AnimationFileName);
					animationGroup.AnimationAssets.Add(GetAnimationAsset(animationName));
	
					if (skillAnimationTemplate.HitAnimationName != string.Empty)
					{
					    IEnumerable<AnimationGroup> enemies = animationGroups.Where(ag => ag != animationGroup);
					    foreach (CharacterAnimationGroup loadedAnimationGroup in enemies)
					    {
					        string hitAnimationFileName = GetAnimationName(loadedAnimationGroup.Owner.GetGender(),
					                                                       skillAnimationTemplate.HitAnimationName);
					        loadedAnimationGroup.AnimationAssets.Add(GetAnimationAsset(hitAnimationFileName));
					    }
					}
				}
            }
        }

        /// <summary>
        /// Returns overall progress between 0 and 1 as the mean of the per-asset progress values. A
        /// finished asset counts 1, or 0 if it failed, and a failure shows an error popup on every
        /// call. An unfinished asset that already reports progress 1 counts 0.99, so the total
        /// cannot reach 1 early. For example, with two finished assets, one at 0.5 and one
        /// unfinished at 1: (1 + 1 + 0.5 + 0.99) / 4 = 0.8725. With no assets it returns 0.
        /// </summary>
        public float Update()
        {
            float totalProgress = 0;
            if (animationAssets.Count > 0)
            {
                foreach (AnimationAsset animationAsset in animationAssets.Values)
                {
                    if (animationAsset.WWW.isDone && animationAsset.WWW.progress == 1)
                    {
                        if (animationAsset.WWW.error != null)
                        {
                            Debug.LogWarning("Error downloading animation file: " + animationAsset.WWW.error + " url: " + animationAsset.WWW.url);
                            popupService.DisplayError("There was an error loading your character. Please contact support", new ErrorPopupButtonOption());
                        }
                        else
                        {
                            totalProgress++;
                        }
                    }
                    else
                    {
                        float assetProgress = animationAsset.WWW.progress;
                        totalProgress += assetProgress == 1 ? (assetProgress - 0.01f) : assetProgress;
                    }
                }

                totalProgress /= animationAssets.Count;
            }

            Debug.Log("Updating total progress animation loader: " + totalProgress + " animation count");
            return totalProgress;
        }

        /// <summary>
        /// The assets one Animation component should receive; assets can be shared with other
        /// groups through the cache.
        /// </summary>
        private class AnimationGroup
        {
            private readonly UnityEngine.Animation animation;
            public readonly List<AnimationAsset> AnimationAssets = new List<AnimationAsset>();

            public AnimationGroup(UnityEngine.Animation animation)
            {
                this.animation = animation;
            }

            /// <summary>
            /// Tracks the last asset reached so a failure can be logged with its clip name. Such a
            /// failure is swallowed and the group's remaining clips are skipped. Only a failure
            /// before any asset was reached is rethrown, as NullReferenceException, which the outer
            /// AttachAnimations turns into a popup.
            /// </summary>
            public void AttachAnimations()
            {
                AnimationAsset last = null;
                try {
                    foreach (AnimationAsset animationAsset in AnimationAssets)
                    {
                        Debug.Log("Attempting Attaching animation: " + animationAsset.WWW.url + " to: " + animation.gameObject.name);
                        last = animationAsset;
                        AnimationClip animClip = animationAsset.GetAnimationClip();
                        animation.AddClip(animClip, animClip.name);
                    }
                } catch (Exception e) {
                    if(last != null) {
                        Debug.LogError("==== ERROR ATTACHING THE ANIMATION... " + last.AnimationClipName + ":" + e);
                    } else {
                        Debug.LogError("==== ERROR ATTACHING THE ANIMATION... Null animation asset.");
                        throw new NullReferenceException("Null animation asset detected. ");
                    }
                }
            }

            public void DetachAnimations()
            {
                foreach (AnimationAsset animationAsset in AnimationAssets)
                {
                    // Pinned assets keep their clips, and clips that were never attached are
                    // skipped.
                    if(animationAsset.CanUnload && animation.GetClip(animationAsset.AnimationClipName) != null)
                    {
                        animation.RemoveClip(animationAsset.AnimationClipName);
                    }
                }
            }

            /// <summary>
            /// True when the component has no clip under this name; used to avoid reloading clips
            /// the creature already has.
            /// </summary>
            public bool RequiresAnimation(string animationName)
            {
                return animation.GetClip(animationName) == null;
            }
        }

        private class CharacterAnimationGroup : AnimationGroup
        {
            public readonly GameCreature Owner;

            public CharacterAnimationGroup(GameCreature owner)
                : base(owner.CreatureGameObject.GetComponent<UnityEngine.Animation>())
            {
                Owner = owner;
            }
        }

        private class ErrorPopupButtonOption : ButtonOption
        {
            /// <summary>
            /// Taken from the injector when the option is created, not from the loader's field.
            /// </summary>
            private readonly PopupService popupService = DuelingBladesInjector.PopupService;

            public ErrorPopupButtonOption()
                : base(ButtonOptionType.CLOSE_POPUP)
            {
            }

            /// <summary>
            /// Closes the popup and quits the application; a load error cannot be recovered from
            /// here.
            /// </summary>
            public override void HandleEvent()
            {
                popupService.CloseDisplayedPopup();   
                Application.Quit();
            }
        }
    }
}

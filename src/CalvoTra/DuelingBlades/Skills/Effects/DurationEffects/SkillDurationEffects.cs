/*
 * Groups a skill's duration effects with its description, icon and visual effect. Start runs each
 * effect's Start in list order, then starts the FX on the creature's PlayerControl with Delay.
 * Stop stops each effect, then stops the FX with a delay of 0. A null fx becomes an empty string,
 * and an empty FX skips the PlayerControl calls.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Creature;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Skills.Effects.DurationEffects {
    public class SkillDurationEffects {

        private Texture2D skillEffectsIcon;
        private readonly string skillEffectsIconPath;
        
        public readonly string Description;
        public readonly string FX;
        public readonly float Delay;
        public readonly List<DurationEffect> Effects = new List<DurationEffect>();

        public SkillDurationEffects(string skillEffectsIconPath, string description, string fx, float delay) {
            this.skillEffectsIconPath = skillEffectsIconPath;
            Description = description;
            FX = fx ?? string.Empty;
            Delay = delay;
        }
        
        public Texture2D SkillEffectsIcon {
            // Loads the texture from Resources by path whenever skillEffectsIcon is null.
            get { return skillEffectsIcon ?? (Texture2D)Resources.Load(skillEffectsIconPath, typeof(Texture2D)); }
        }

        internal void Start(GameCreature gameCreature) {
            foreach (var skillEffect in Effects) {
                Debug.Log("Starting duration effect!");
                skillEffect.Start(gameCreature);
            }
            if (!string.Empty.Equals(FX)) {
                // The creature's GameObject must carry a PlayerControl component; Delay is passed
                // straight to StartEffect.
                gameCreature.CreatureGameObject.GetComponent<PlayerControl>().StartEffect(FX, Delay);
            }
        }

        internal void Stop(GameCreature gameCreature) {
            foreach (var skillEffect in Effects) {
                skillEffect.Stop(gameCreature);
            }
            if (!string.Empty.Equals(FX)) {
                gameCreature.CreatureGameObject.GetComponent<PlayerControl>().StopEffect(FX, 0);
            }
        }
    }
}

/*
 * Marks the creature hidden with a hide duration of 1 on start; stop does nothing, so the hidden
 * flag is not cleared here.
 */
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.Skills.Effects.DurationEffects {
    public class HideCharDurationEffect : DurationEffect {

        public override void Start(GameCreature gameCreature) {
            gameCreature.BattleInfo.Hidden = true;
            gameCreature.BattleInfo.HideDuration = 1;
        }

        public override void Stop(GameCreature gameCreature) {
        }
    }
}

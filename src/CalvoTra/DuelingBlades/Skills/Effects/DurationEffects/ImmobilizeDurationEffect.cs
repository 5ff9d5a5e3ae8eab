/*
 * Sets the creature's immobilized flag on start and clears it on stop; with two overlapping
 * effects, the first stop frees the creature.
 */
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.Skills.Effects.DurationEffects {
    public class ImmobilizeDurationEffect : DurationEffect {

        public override void Start(GameCreature gameCreature) {
			gameCreature.BattleInfo.PlayerStatus.Immobilized = true;
        }

        public override void Stop(GameCreature gameCreature) {
			gameCreature.BattleInfo.PlayerStatus.Immobilized = false;
        }
    }
}

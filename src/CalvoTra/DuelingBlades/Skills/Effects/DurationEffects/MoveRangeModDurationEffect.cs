/*
 * Scales the creature's move range modifier by Mod on start and divides it back on stop, so
 * stacked effects multiply together. Mod must not be 0.
 */
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.Skills.Effects.DurationEffects {
    public class MoveRangeModDurationEffect : DurationEffect {

		public readonly float Mod;

		public MoveRangeModDurationEffect(float mod) {
			Mod = mod;
		}

        public override void Start(GameCreature gameCreature) {
            gameCreature.BattleInfo.PlayerStatus.MoveRangeMod *= Mod;
        }

        public override void Stop(GameCreature gameCreature) {
            gameCreature.BattleInfo.PlayerStatus.MoveRangeMod /= Mod;
        }
    }
}

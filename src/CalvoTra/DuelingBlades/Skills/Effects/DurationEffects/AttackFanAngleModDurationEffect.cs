/*
 * Multiplies the creature's attack fan modifier by Mod on start and divides by it on stop, so
 * stacked effects can be removed in any order. Mod must not be 0, since stop divides by it.
 */
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.Skills.Effects.DurationEffects {
    public class AttackFanAngleModDurationEffect : DurationEffect {

        public readonly float Mod;

        public AttackFanAngleModDurationEffect(float mod) {
            Mod = mod;
        }

        public override void Start(GameCreature gameCreature) {
            gameCreature.BattleInfo.PlayerStatus.AttackFanMod *= Mod;
        }

        public override void Stop(GameCreature gameCreature) {
            gameCreature.BattleInfo.PlayerStatus.AttackFanMod /= Mod;
        }
    }
}

/*
 * Base for effects that change a creature when started and undo that change when stopped.
 */
using CalvoTra.DuelingBlades.Creature;

namespace CalvoTra.DuelingBlades.Skills.Effects.DurationEffects {
    public abstract class DurationEffect {
        public abstract void Start(GameCreature gameCreature);

        public abstract void Stop(GameCreature gameCreature);
    }
}

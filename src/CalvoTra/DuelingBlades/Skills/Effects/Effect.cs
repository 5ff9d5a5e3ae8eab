/*
 * Base class for skill effects. Callers set the affected creature, and the timer for effects that
 * schedule work, then call Start, which checks the creature and hands the delay to the subclass's
 * StartEffect.
 */
using System;
using CalvoTra.DuelingBlades.Creature;
namespace CalvoTra.DuelingBlades.Skills.Effects
{

    public abstract class Effect
    {
        public GameCreature Effected;
        public GlobalTimer timer;

        public void SetEffected(GameCreature effected)
        {
            this.Effected = effected;
        }

        public void SetGlobalTimer(GlobalTimer timer)
        {
            this.timer = timer;
        }

        public void Start()
        {
            Start(0);
        }

        public void Start(float delay)
        {
            // Only the creature is checked here; effects that use the timer need SetGlobalTimer to
            // have been called as well.
            if (Effected == null)
            {
                throw new Exception("Effected must be set before starting effect!");
            }


            StartEffect(delay);
        }

        protected abstract void StartEffect(float delay);
    }
}

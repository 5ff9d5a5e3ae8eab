/*
 * Damage effect that shows the damage number on the affected creature right away and subtracts the
 * hit points later, when the shared timer fires after the given delay.
 */
namespace CalvoTra.DuelingBlades.Skills.Effects
{

    public class DamageEffect : Effect
    {
        private const int MILLIS_IN_SECOND = 1000;

        private readonly int damage;
        private readonly int STD_DELAY = MILLIS_IN_SECOND;

        public DamageEffect(int damage)
        {
            this.damage = damage;
        }

        protected override void StartEffect(float delay)
        {
            // SetGlobalTimer must be called first. HP drops only when this timer event runs, while
            // the text below appears immediately.
            timer.registerTimerEvent(new TimerEventCall(ApplyDamage), delay);
            Effected.CreatureGameObject.GetComponent<PlayerControl>().CreateDamageText(damage);   
        }

        private void ApplyDamage()
        {
            Effected.BattleInfo.PlayerStatus.AddHp(-damage);
        }

        public override string ToString()
        {
            return "[Damage effect: " + damage + "]";
        }
    }
}

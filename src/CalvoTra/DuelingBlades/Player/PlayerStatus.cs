/*
 * Holds one combatant's HP, EP and movement; the maximums are fixed at construction, and current
 * values start full. EP changes go through CurrentEp, which calls the global EpChanged
 * notification; HP changes notify nobody.
 */
namespace CalvoTra.DuelingBlades.Player
{
    public class PlayerStatus
    {

        public readonly int MaxEp;
        public readonly int MaxHp;

        public int CurrentHp;
        int currentEp;
        public bool Immobilized;

        float moveDistance = 1.7f;

        public float AttackFanMod = 1;
        public float MoveRangeMod = 1;

        public PlayerStatus(int hp, int ep, float moveDistance)
        {
            MaxHp = hp;
            CurrentHp = hp;
            MaxEp = ep;
            currentEp = ep;
            this.moveDistance = moveDistance;
        }

        public int CurrentEp
        {
            get
            {
                return currentEp;
            }
            set
            {
                currentEp = value;
                GlobalEventManager.EpChanged();
            }
        }

        public void setMoveDistance(float moveDistance)
        {
            this.moveDistance = moveDistance;
        }

        public float MoveDistance
        {
            // Scaled on every read: a base of 1.7 with MoveRangeMod 1.5 gives 2.55.
            get { return moveDistance * MoveRangeMod; }
        }

        public void AddHp(int hp)
        {
            // Clamped to 0..MaxHp: 90 of 100 plus 25 gives 100, and 90 minus 120 gives 0.
            CurrentHp += hp;
            if (CurrentHp < 0)
            {
                CurrentHp = 0;
            }
            else if (CurrentHp > MaxHp)
            {
                CurrentHp = MaxHp;
            }
        }

        public int GetHpPercent()
        {
            // Integer division truncates: 37 of 120 gives 3700 / 120 = 30.
            return (100 * CurrentHp / MaxHp);
        }

        public int GetEpPercent()
        {
            return (100 * CurrentEp / MaxEp);
        }

        public override string ToString()
        {
            return "STATUS: hp= " + CurrentHp + "/" + MaxHp + ", ep= " + CurrentEp + "/" + MaxEp;
        }

        internal void AddEp(int epToAdd)
        {
            // Goes through the property so the notification fires; EP is not clamped to 0..MaxEp.
            CurrentEp = currentEp + epToAdd;
        }
    }
}

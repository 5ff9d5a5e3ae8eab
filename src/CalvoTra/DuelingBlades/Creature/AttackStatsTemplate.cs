using UnityEngine;

namespace CalvoTra.DuelingBlades.Creature
{
    /// <summary>
    /// Computed properties for <see cref="GameCreature"/>s attacks to use.
    /// </summary>
    public class AttackStatsTemplate
    {
        /// <summary>
        /// How far a creature with these stats can attack.
        /// </summary>
        public readonly float AttackRange;
        /// <summary>
        /// How wide a creature with these stats can attack in degrees.
        /// </summary>
        public readonly short AttackAngle;
        /// <summary>
        /// How wide a creature with these stats can deliver a critical attack in degrees.
        /// </summary>
        public readonly short CriticalAttackAngle;

        /// <summary>
        /// Angles are in degrees, as short values.
        /// </summary>
        public AttackStatsTemplate(float attackRange, short attackAngle, short criticalAttackAngle)
        {
            AttackRange = attackRange;
            AttackAngle = attackAngle;
            CriticalAttackAngle = criticalAttackAngle;
        }
    }
}

/*
 * Circular battlefield limit: a point is inside when MathUtil.DistanceSq of center and point is at
 * most radius squared, so points on the edge count as inside, and a radius of 5 gives a threshold
 * of 25.
 */
using CalvoTra.UnityCommons.Util;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom
{
    public class CircularBoundary : BattlefieldBoundary
    {
        private readonly Vector2 center;
        private readonly float radius;

        public CircularBoundary(Vector2 center, float radius)
        {
            this.center = center;
            this.radius = radius;
        }

        public override bool IsInside(Vector2 point)
        {
            return MathUtil.DistanceSq(center, point) <= radius*radius;
        }
    }
}

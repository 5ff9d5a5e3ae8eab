/*
 * Battlefield boundary shaped as a polygon; IsInside delegates to MathUtil.IsPointInPolygon.
 */
using CalvoTra.UnityCommons.Util;
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom {
    public class PolygonBoundary : BattlefieldBoundary {

        private readonly Vector2[] points;

        public PolygonBoundary(Vector2[] points) {
            // Keeps the caller's array itself, so later changes to that array change the boundary.
            this.points = points;
        }

        public override bool IsInside(Vector2 point) {
            return MathUtil.IsPointInPolygon(point, points);
        }

    }
}

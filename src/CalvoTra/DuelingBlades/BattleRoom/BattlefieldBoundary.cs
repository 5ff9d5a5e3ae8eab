/*
 * Abstract test of whether a 2D point lies inside the battlefield.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.BattleRoom
{
    public abstract class BattlefieldBoundary
    {
        public abstract bool IsInside(Vector2 point);
    }
}

/*
 * Effect that puts a caltrop static object with the given duration on the affected creature's
 * battlefield at once, ignoring the delay.
 */
using CalvoTra.DuelingBlades.BattleRoom.StaticObjects;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Skills.Effects
{

    public class SpawnCaltropEffect : Effect
    {
        public float X;
        public float Y;
        public int Duration;

        public SpawnCaltropEffect(float x, float y, int duration)
        {
            this.X = x;
            this.Y = y;
            this.Duration = duration;
        }

        protected override void StartEffect(float delay)
        {
            // Y becomes the world z axis and the height is fixed at 0, so (3, 7) spawns at (3, 0,
            // 7).
            Caltrop caltrop = new Caltrop(new Vector3(this.X, 0, this.Y), this.Duration);
            Effected.BattleInfo.BattleField.AddStaticObject(caltrop);
        }

    }

}

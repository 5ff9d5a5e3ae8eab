/*
 * Geometry helpers for 2D points: a point-in-polygon test and a squared distance.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    public class MathUtil
    {
        public static readonly float DEGREES_OF_CIRCLE = 360f;

        /// <summary>
        /// Even-odd ray cast: it follows a ray from p toward +x and flips isIn at each edge it
        /// crosses. j trails i, so the first pass tests the closing edge from the last vertex to
        /// the first. An empty array skips the loop and returns false.
        /// </summary>
        public static bool IsPointInPolygon(Vector2 p, Vector2[] points) {
            bool isIn = false;
            int i = 0;
            int j = points.Length - 1;
            while (i < points.Length) {
                // The && means the division runs only when the edge straddles p.y, so the two y
                // values differ and the divisor is nonzero.
                if ((((points[i].y > p.y) != (points[j].y > p.y)) && (p.x < ((((points[j].x - points[i].x) * (p.y - points[i].y)) / (points[j].y - points[i].y)) + points[i].x)))) {
                    isIn = !isIn;
                }
                j = i++;
            }
            return isIn;
        }

        /// <summary>
        /// Returns the squared distance without a square root; for (0,0) and (3,4) it gives 25.
        /// </summary>
        public static float DistanceSq(Vector2 p1, Vector2 p2) {
            var dX = p2.x - p1.x;
            var dY = p2.y - p1.y;
            return dX * dX + dY * dY;
        }
    }
}

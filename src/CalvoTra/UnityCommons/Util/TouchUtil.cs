/*
 * Queries Unity's touch input. It picks the touch nearest a screen position, ignoring moving
 * touches, and reports whether any touch began or ended this frame.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util {
    public class TouchUtil {

        /// <param name="position">the position in screen space usually: Screen.Width/2f</param>
        public static Touch GetClosestActiveTouch(Vector3 position) {
            // This only logs. The read of Input.touches[0] below then throws on an empty array.
            if (Input.touchCount == 0) {
                Debug.LogError("TouchUtil#GetClosestActiveTouch must only be called when Unity's Input.touchCount > 0");
            }
            // With exactly one touch, that touch is returned whatever its phase or distance. If
            // every touch is Moved, touches[0] is kept.
            Touch result = Input.touches[0];
            float closestDistance = 0;
            if (Input.touchCount > 1) {
                foreach (Touch touch in Input.touches) {
                    if (touch.phase != TouchPhase.Moved) {
                        float newDistance = Vector3.Distance(touch.position, position);
                        // A closestDistance of 0 means nothing has been chosen yet. A touch
                        // exactly at position leaves it at 0, so a later non-moving touch replaces
                        // that touch.
                        if (closestDistance == 0 || newDistance < closestDistance) {
                            closestDistance = newDistance;
                            result = touch;
                        }
                    }
                }
            }
            return result;
        }

        public static bool HasStartingTouch() {
            bool hasStartingestTouch = false;
            foreach (var touch in Input.touches) {
                // The assignment stores the test result, so the loop stops at the first Began
                // touch with the flag set to true.
                if (hasStartingestTouch = (touch.phase == TouchPhase.Began)) {
                    break;
                }
            }
            return hasStartingestTouch;
        }

        public static bool HasEndingTouch() {
            bool hasEndingTouch = false;
            foreach (var touch in Input.touches) {
                // Like HasStartingTouch: the assignment keeps true and breaks at the first Ended
                // touch.
                if (hasEndingTouch = (touch.phase == TouchPhase.Ended)) {
                    break;
                }
            }
            return hasEndingTouch;
        }
    }
}

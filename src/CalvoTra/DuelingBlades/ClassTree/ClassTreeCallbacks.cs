/*
 * Lets listeners subscribe to OnClassTreeReset; BroadcastClassTreeReset invokes all of them, and
 * does nothing when none have subscribed.
 */
namespace CalvoTra.DuelingBlades.ClassTree {
    public class ClassTreeCallbacks {

        public event ClassTreeResetedEvent OnClassTreeReset;

        public void BroadcastClassTreeReset() {
            if (OnClassTreeReset != null) {
                OnClassTreeReset();
            }            
        }

        public delegate void ClassTreeResetedEvent();

    }

}

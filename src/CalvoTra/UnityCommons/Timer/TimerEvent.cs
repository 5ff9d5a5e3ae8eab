/*
 * Pairs a callback with the absolute Time.time, in seconds, at which it becomes due; readyToCall
 * is true from that time onward.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Timer
{
    public class TimerEvent
    {
        public TimerEventCall DelegateToCall;
        public float TimeToCall;

        public TimerEvent(TimerEventCall timerEvent, float timeToCall)
        {
            DelegateToCall = timerEvent;
            TimeToCall = timeToCall;
        }

        public bool readyToCall()
        {
            return Time.time >= TimeToCall;
        }
    }
}

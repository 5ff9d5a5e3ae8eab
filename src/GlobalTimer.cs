/*
 * Runs callbacks after a delay given in milliseconds, checked once per frame in Update. Events are
 * keyed by the delegate, so a delegate can be pending at most once. nextTriggerTime caches the
 * earliest due time and hasEvents records whether any are pending, which lets Update skip the scan
 * until something is due.
 */
using System.Collections.Generic;
using UnityEngine;
using CalvoTra.UnityCommons.Timer;

public class GlobalTimer : MonoBehaviour
{
    /// <summary>
    /// When true, registering a delegate that is already pending replaces its due time; when false,
    /// the new request is dropped.
    /// </summary>
    public bool OverrideOldEntries = false;
    private readonly Dictionary<TimerEventCall, TimerEvent> timerEvents = new Dictionary<TimerEventCall, TimerEvent>();
    private float nextTriggerTime = float.MaxValue;
    private bool hasEvents = false;

    public void registerTimerEvent(TimerEventCall timerEvent, float triggerDelayInMs)
    {
        TimerEvent existingTimerEvent;
        if (timerEvents.TryGetValue(timerEvent, out existingTimerEvent))
        {
            if (OverrideOldEntries)
            {
                // The old entry is removed because continueRegisteringEvent uses Add, which throws
                // on an existing key.
                timerEvents.Remove(timerEvent);
            }
            else
            {
                Debug.Log("Pre-existing MwGlobalTimer event found and timer not configured for overriding old entries. Skipping!");
                return;
            }
        }
        continueRegisteringEvent(timerEvent, triggerDelayInMs);
    }

    public void removeTimerEvent(TimerEventCall timerEvent)
    {
        timerEvents.Remove(timerEvent);
        recalculateNextTriggerTime();
    }

    void Update()
    {
        if (hasEvents && nextTriggerTime <= Time.time)
        {
            Debug.Log("Triggering Event");
            // Due events are collected into a list first because the dictionary cannot be modified
            // while it is being enumerated.
            List<TimerEvent> eventsToRun = new List<TimerEvent>();
            foreach (KeyValuePair<TimerEventCall, TimerEvent> kvp in timerEvents)
            {
                TimerEvent timerEvent = kvp.Value;
                if (timerEvent.readyToCall())
                {
                    Debug.Log("Adding event to run: " + timerEvent);
                    eventsToRun.Add(timerEvent);
                }
            }
            removeAndRunEvents(eventsToRun);
        }
    }

    private void continueRegisteringEvent(TimerEventCall timerEvent, float triggerDelayInMs)
    {
        hasEvents = true;
        // Converts the delay to seconds; for example, 1500 ms registered at Time.time 10 becomes
        // due at 11.5.
        float triggerTime = Time.time + triggerDelayInMs / 1000.0f;
        timerEvents.Add(timerEvent, new TimerEvent(timerEvent, triggerTime));
        if (nextTriggerTime > triggerTime)
        {
            nextTriggerTime = triggerTime;
        }
    }

    /// <summary>
    /// All due events are removed before any is called, so a callback can register itself again
    /// without a duplicate key.
    /// </summary>
    private void removeAndRunEvents(IEnumerable<TimerEvent> eventsToRun)
    {
        foreach (TimerEvent timerEvent in eventsToRun)
        {
            timerEvents.Remove(timerEvent.DelegateToCall);
        }
        foreach (TimerEvent timerEvent in eventsToRun)
        {
            timerEvent.DelegateToCall();
        }
        recalculateNextTriggerTime();
    }

    private void recalculateNextTriggerTime()
    {
        // hasEvents is set only when an event is found, so an empty dictionary leaves it false and
        // nextTriggerTime at MaxValue.
        nextTriggerTime = float.MaxValue;
        hasEvents = false;
        foreach (KeyValuePair<TimerEventCall, TimerEvent> kvp in timerEvents)
        {
            TimerEvent timerEvent = kvp.Value;
            if (timerEvent.TimeToCall < nextTriggerTime)
            {
                nextTriggerTime = timerEvent.TimeToCall;
                hasEvents = true;
            }
        }
    }
}

/*
 * Holds an event for admin console text; BroadcastAdminConsoleMsg passes a message to its
 * subscribers.
 */
using System;

namespace CalvoTra.DuelingBlades.Admin
{
    public class AdminCommandCallbacks
    {
        public event AdminConsoleEvent OnAdminConsoleMsg;
        public delegate void AdminConsoleEvent(String msg);

        public void BroadcastAdminConsoleMsg(string msg)
        {
            // With no subscribers the message is dropped.
            if (OnAdminConsoleMsg != null)
                OnAdminConsoleMsg(msg);
        }
    }
}

/*
 * Estimates the server clock in milliseconds. It keeps a server timestamp and the client time when
 * it received that timestamp, then adds the client time elapsed since. For example, a server value
 * of 1000 read 250 ms later gives 1250.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    public class ServerTime
    {
        private readonly long serverTime;
        private readonly long clientTime;

        public ServerTime(long serverTime) {
            this.serverTime = serverTime;
            clientTime = DateUtil.CurrentTimeMilliseconds();
        }

        public long GetServerTime() {
            return serverTime + (DateUtil.CurrentTimeMilliseconds() - clientTime);
        }
    }
}

/*
 * Holds server packets until the main loop runs them. queueServerPacket adds packets under a lock,
 * and executeRequests removes them oldest first and runs each through the request that
 * serverRequestFactory returns. Init hooks clearQueue to the connection's OnDisconnected event.
 * clearQueue drops pending packets except those marked ServerPacketForceHandleAfterDC. connection
 * must be set before Init, and serverRequestFactory before executeRequests.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Network.Server;
using UnityEngine;

namespace CalvoTra.UnityCommons.Network.Server
{
    public class ServerRequestService
    {
        public IConnection connection;

        public IServerRequestFactory serverRequestFactory;

        protected readonly Queue<ServerPacketImpl> serverRequestQueue;

        public ServerRequestService()
        {
            this.serverRequestQueue = new Queue<ServerPacketImpl>();
        }

        public void Init()
        {
            connection.OnDisconnected += clearQueue;
        }

        internal void queueServerPacket(ServerPacketImpl serverPacketImpl)
        {
            lock (serverRequestQueue)
            {
                serverRequestQueue.Enqueue(serverPacketImpl);
            }
        }

        /// <summary>
        /// Empties the queue and puts the kept packets back in their original order, all under one
        /// lock so that no packet queued meanwhile lands between them.
        /// </summary>
        public void clearQueue()
        {
            Debug.Log("SRS#clearQueue");
            lock (serverRequestQueue)
            {
                // preserve server packets that need to be forced to run after disconnection
                List<ServerPacketImpl> packagesToKeep = new List<ServerPacketImpl>();
                while (serverRequestQueue.Count > 0)
                {
                    ServerPacketImpl packetImpl = serverRequestQueue.Dequeue();
                    if (packetImpl is ServerPacketForceHandleAfterDC)
                    {
                        packagesToKeep.Add(packetImpl);
                    }
                }
                foreach (ServerPacketImpl packetImpl in packagesToKeep)
                {
                    serverRequestQueue.Enqueue(packetImpl);
                }
            }
        }

        public void executeRequests(PacketExecutionBlocker blocker)
        {
            while (serverRequestQueue.Count > 0)
            {
                // The blocker is checked before each packet, so a blocker that turns on during a
                // request stops the loop after that request; the rest wait for the next call.
                if (blocker != null && blocker.isExecutionBlocked())
                { // If the blocker is still active, continue after the next Update Call
                    return;
                }
                // PacketExecutionBlocker is not active, so the oldest packet can be executed
                ServerPacketImpl serverPacket;
                lock (serverRequestQueue)
                {
                    serverPacket = serverRequestQueue.Dequeue();
                }

                // The request runs outside the lock, and packets queued by other threads meanwhile
                // are picked up later in this same loop.
                IServerRequest request = serverRequestFactory.getServerRequest(serverPacket);
                request.run(serverPacket);
            }
        }

        /// <summary>
        /// Returning true leaves all remaining packets queued for a later call.
        /// </summary>
        public interface PacketExecutionBlocker
        {
            bool isExecutionBlocked();
        }
    }
}

/*
 * Builds incoming packet objects from a packet id and a read buffer. Subclasses register one
 * packet class per id in registerServerPackets, which is run by init. createServerPacket creates
 * the registered class by reflection and calls readPacket on it before returning.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.UnityCommons.Network.Server
{
    public abstract class ServerPacketFactoryImpl : IServerPacketFactory
    {
        private readonly IProtocol protocol;
        private readonly Dictionary<PacketId, Type> serverRequests;

        protected ServerPacketFactoryImpl(IProtocol protocol)
        {
            this.protocol = protocol;
            this.serverRequests = new Dictionary<PacketId, Type>();
        }

        public ServerPacketImpl createServerPacket(IConnection connection, PacketId packetId, ByteBuffer readBuffer)
        {
            // An unknown id throws with the id included in the message.
            if (!serverRequests.ContainsKey(packetId))
            {
                throw new KeyNotFoundException("ServerPacketFactoryImpl ServerPacket Key: " + packetId + " not found");
            }

            Type type = serverRequests[packetId];
            // Each registered type needs a public constructor taking IConnection, IProtocol and
            // ByteBuffer in that order, because Activator finds constructors by their argument
            // list.
            ServerPacketImpl serverPacketImpl = (ServerPacketImpl)Activator.CreateInstance(type, connection, protocol, readBuffer);
            serverPacketImpl.readPacket();
            return serverPacketImpl;
        }

        public void init()
        {
            registerServerPackets();
        }

        protected abstract void registerServerPackets();

        /// <summary>
        /// The first registration of an id wins; a second one logs an error and is ignored.
        /// </summary>
        protected void registerServerPacket<T>(PacketId packetId) where T : ServerPacketImpl
        {
            if (serverRequests.ContainsKey(packetId))
            {
                Debug.LogError("Registered server packet " + packetId + " twice!");
                return;
            }

            serverRequests[packetId] = typeof (T);
        }
    }
}

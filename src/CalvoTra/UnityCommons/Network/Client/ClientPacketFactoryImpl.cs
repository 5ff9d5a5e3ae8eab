using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.UnityCommons.Network.Client
{
	/// <summary>
	/// Builds the client packet registered for a template's type, with its id, a write buffer of
	/// its own and the protocol.
	/// </summary>
	public abstract class ClientPacketFactoryImpl : IClientPacketFactory
	{
		private static readonly int BUFFER_SIZE = 8192;
		private readonly IProtocol protocol;
		private readonly Dictionary<Type, KeyValuePair<PacketId, Type>> clientPackets;

		protected ClientPacketFactoryImpl(IProtocol protocol)
		{
			this.protocol = protocol;
			this.clientPackets = new Dictionary<Type, KeyValuePair<PacketId, Type>>();
		}

		public void init()
		{
			registerClientPackets();
		}

		/// <summary>
		/// A template type that was never registered throws KeyNotFoundException.
		/// </summary>
		public IClientPacket createClientPacket(IClientPacketTemplate clientPacketTemplate)
		{
			KeyValuePair<PacketId, Type> registration = clientPackets[clientPacketTemplate.GetType()];
			return (IClientPacket) Activator.CreateInstance(registration.Value, registration.Key, ByteBuffer.allocate(BUFFER_SIZE), protocol, clientPacketTemplate);
		}

		protected abstract void registerClientPackets();

		protected void registerClientPacket<TTemplate, TPacket>(PacketId packetId) where TTemplate : IClientPacketTemplate where TPacket : IClientPacket
		{
			if (clientPackets.ContainsKey(typeof(TTemplate)))
			{
				Debug.LogError("Registered client packet template " + typeof(TTemplate).Name + " twice!");
				return;
			}

			clientPackets[typeof(TTemplate)] = new KeyValuePair<PacketId, Type>(packetId, typeof(TPacket));
		}
	}
}

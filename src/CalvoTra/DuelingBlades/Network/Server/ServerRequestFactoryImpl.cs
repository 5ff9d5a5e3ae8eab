/*
 * Maps each server packet class to the request object that handles it. Subclasses fill the map in
 * registerServerRequests, which runs when init is called. Lookup uses the packet's exact runtime
 * type and throws KeyNotFoundException for types that were never registered.
 */
using System;
using System.Collections.Generic;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.Network.Server
{
	public abstract class ServerRequestFactoryImpl : IServerRequestFactory
	{
		private readonly Dictionary<Type, IServerRequest> serverRequests;

		protected ServerRequestFactoryImpl()
		{
			this.serverRequests = new Dictionary<Type, IServerRequest>();
		}

		public void init()
		{
			registerServerRequests();
		}

		public IServerRequest getServerRequest(ServerPacketImpl serverPacket)
		{
			return serverRequests[serverPacket.GetType()];
		}

		protected abstract void registerServerRequests();

		protected void registerServerRequest<T>(IServerRequest serverRequest) where T : ServerPacketImpl
		{
			serverRequests[typeof(T)] = serverRequest;
		}
	}
}

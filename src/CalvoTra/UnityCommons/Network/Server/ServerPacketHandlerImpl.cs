using System.Diagnostics.CodeAnalysis;
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using UnityEngine;

namespace CalvoTra.UnityCommons.Network.Server
{
	public abstract class ServerPacketHandlerImpl : IServerPacketHandler
	{

		/// <summary>
		/// Splits the stream into length-prefixed packets. It may stop partway through a packet and
		/// keeps its progress in readStateObject between calls.
		/// </summary>
		public void handlePacket(IConnection connection, ReadStateObject readStateObject)
		{
			ByteBuffer packetBuffer = readStateObject.ReadBuffer;
			if (readStateObject.ReadState == ReadState.Start)
			{
				// The size is read only at the start of a packet, because on Continue it was
				// already consumed. The prefix counts its own two bytes, so a value of 12 leaves
				// 10 body bytes.
				if (packetBuffer.remaining() < 2)
				{
					// not enough data to read the size
					return;
				}
				int totalPacketSize = packetBuffer.getShort();
				readStateObject.ReadingPacketSize = totalPacketSize - 2;
			}

			if (packetBuffer.remaining() < readStateObject.ReadingPacketSize)
			{
				// not enough data to finish reading
				readStateObject.ReadState = ReadState.Continue;
				return;
			}

			parsePacket(connection, packetBuffer, readStateObject.ReadingPacketSize);
			cleanupBuffer(packetBuffer);

			readStateObject.ReadState = ReadState.Start;

			if (packetBuffer.hasRemaining())
			{
				// Handles further packets already in the buffer, recursing once per packet.
				handlePacket(connection, readStateObject);
			}
		}

		// invokes an implementation specific server packet handler
		[SuppressMessage("ReSharper", "RedundantAssignment")]
		private void parsePacket(IConnection connection, ByteBuffer readBuffer, int packetSize)
		{
			// The slice cannot read past this packet. The outer position then advances by
			// packetSize whatever the handler consumed, so a misread packet does not shift the
			// next one.
			ByteBuffer packetBytes = readBuffer.slice().limit(packetSize);
			handlePacket(connection, packetBytes);
			if (packetBytes.hasRemaining())
			{
				Debug.LogError("Packet not fully read!: " + packetBytes);
			}

			// move to the start of the next packet
			readBuffer.position(readBuffer.Position + packetSize);
		}

		private void cleanupBuffer(ByteBuffer readBuffer)
		{
			if (readBuffer.hasRemaining())
			{
				// The buffer has more bytes to read
				readBuffer.compactForReading();
			} else
			{
				// We have read everything
				readBuffer.clear();
				// A limit of 0 makes hasRemaining false until more data is added.
				readBuffer.limit(0);
			}
		}

		protected abstract void handlePacket(IConnection connection, ByteBuffer byteBuffer);
	}
}

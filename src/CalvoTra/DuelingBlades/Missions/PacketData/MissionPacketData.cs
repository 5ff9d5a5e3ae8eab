/*
 * Base for mission records that are only ever read. readMe reads the int mission id first,
 * subclasses read their own fields after it, and writeMe throws NotSupportedException.
 */
using System;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Missions.PacketData {
    public abstract class MissionPacketData : IPacketData {
        public int MissionId;

        public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
            throw new NotSupportedException();
        }

        public virtual void readMe(IProtocol protocol, ByteBuffer readBuffer) {
            this.MissionId = protocol.readInt(readBuffer);
        }
    }
}

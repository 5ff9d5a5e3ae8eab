/*
 * Reads an active mission after the base class reads its id: a bool new flag, a short count, then
 * that many status bytes, one per objective in objective-id order.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Missions.PacketData {
    public class ActiveMissionPacketData : MissionPacketData {
        public bool New;

        public byte[] Status;

        public override void readMe(IProtocol protocol, ByteBuffer readBuffer) {
            base.readMe(protocol, readBuffer);

            this.New = protocol.readBool(readBuffer);

            short statusCount = protocol.readShort(readBuffer);
            this.Status = new byte[statusCount];
            for (int i = 0; i < Status.Length; ++i) {
                this.Status[i] = protocol.readByte(readBuffer);
            }
        }
    }
}

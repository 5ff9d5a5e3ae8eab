/*
 * Reads a completed mission: the int id through the base class, then one byte giving how many
 * times it was completed.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Missions.PacketData {
    public class CompletedMissionPacketData : MissionPacketData {
        public byte Completions;

        public override void readMe(IProtocol protocol, ByteBuffer readBuffer) {
            base.readMe(protocol, readBuffer);

            this.Completions = protocol.readByte(readBuffer);
        }
    }
}

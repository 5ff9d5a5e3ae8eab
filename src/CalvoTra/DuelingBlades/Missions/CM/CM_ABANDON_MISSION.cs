/*
 * Client packet for abandoning a mission: the caller puts the mission id in a
 * CM_ABANDON_MISSION_TEMPLATE, and writeMe writes that id with writeInt as its only payload field,
 * so the body is exactly one int.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.Missions.CM {
    public class CM_ABANDON_MISSION : ClientPacketImpl<CM_ABANDON_MISSION_TEMPLATE> {
        public CM_ABANDON_MISSION(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol,
                                      CM_ABANDON_MISSION_TEMPLATE packetTemplate)
                : base(packetId, writeBuffer, protocol, packetTemplate) {
        }
        
        protected override void writeMe(CM_ABANDON_MISSION_TEMPLATE packetTemplate) {
            writeInt(packetTemplate.MissionId);
        }
    }

    public class CM_ABANDON_MISSION_TEMPLATE : IClientPacketTemplate {
        public int MissionId;

        public CM_ABANDON_MISSION_TEMPLATE(int missionId) {
            this.MissionId = missionId;
        }
    }
}

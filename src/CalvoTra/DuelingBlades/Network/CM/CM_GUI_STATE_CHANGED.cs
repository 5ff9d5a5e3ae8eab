/*
 * Client message announcing which GUI screen is now open: the template holds a GUIType, and the
 * packet class serializes it when the base packet calls writeMe.
 */
using CalvoTra.DuelingBlades.GUIUtility;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.Duelingblades.Network.CM {
    public class CM_GUI_STATE_CHANGED : ClientPacketImpl<CM_GUI_STATE_CHANGED_TEMPLATE>{

        public CM_GUI_STATE_CHANGED(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_GUI_STATE_CHANGED_TEMPLATE packetTemplate) : base(packetId, writeBuffer, protocol, packetTemplate) { }

        protected override void writeMe(CM_GUI_STATE_CHANGED_TEMPLATE packetTemplate) {
            // The GUIType is cast to byte, so writeMe adds exactly one byte and only the low byte
            // of the enum value is sent.
            writeByte((byte) packetTemplate.guiType);
        }
    }

    public class CM_GUI_STATE_CHANGED_TEMPLATE : IClientPacketTemplate {

        public GUIType guiType;

        public CM_GUI_STATE_CHANGED_TEMPLATE(GUIType guiType) {
            this.guiType = guiType;
        }
    }
}

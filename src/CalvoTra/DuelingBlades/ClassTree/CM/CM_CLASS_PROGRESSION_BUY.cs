/*
 * Serializes a purchase of class progression upgrades. The template holds the upgrade array;
 * writeMe writes its count as a short, then each upgrade in array order through writePacketData,
 * so the count precedes its entries.
 */
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;

namespace CalvoTra.DuelingBlades.ClassTree.CM {
    public class CM_CLASS_PROGRESSION_BUY : ClientPacketImpl<CM_CLASS_PROGRESSION_BUY_TEMPLATE> {

        public CM_CLASS_PROGRESSION_BUY(PacketId packetId, ByteBuffer writeBuffer,
                                        IProtocol protocol, CM_CLASS_PROGRESSION_BUY_TEMPLATE packetTemplate)
                                       : base(packetId, writeBuffer, protocol, packetTemplate) {
        }

        protected override void writeMe(CM_CLASS_PROGRESSION_BUY_TEMPLATE packetTemplate) {
            int upgradesLength = packetTemplate.Upgrades.Length;
            // An empty array sends a count of 0 and no entries; a null Upgrades throws at Length
            // before anything is written.
            writeShort(upgradesLength);
            for (int i = 0; i < upgradesLength; i++) {
                writePacketData(packetTemplate.Upgrades[i]);
            }
        }

    }

    public class CM_CLASS_PROGRESSION_BUY_TEMPLATE : IClientPacketTemplate {
        public ClassProgressionUpgrade[] Upgrades;

        public CM_CLASS_PROGRESSION_BUY_TEMPLATE(ClassProgressionUpgrade[] upgrades) {
            Upgrades = upgrades;
        }
    }
}

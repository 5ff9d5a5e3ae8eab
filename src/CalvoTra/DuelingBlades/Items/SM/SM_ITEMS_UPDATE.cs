/*
 * Decodes a server packet that carries a count-prefixed list of item updates, reading each entry
 * as an ItemUpdate into the public ItemsUpdates array.
 */
namespace CalvoTra.Duelingblades.Items.SM
{
    using UnityEngine;
    using CalvoTra.UnityCommons.Network;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network.Server;
    using CalvoTra.Duelingblades.Items.PacketData;

    public class SM_ITEMS_UPDATE : ServerPacketImpl
    {
        public ItemUpdate[] ItemsUpdates;

        public SM_ITEMS_UPDATE(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
        {
        }

        public override void readPacket()
        {
            // A 16-bit count comes before the entries; a count of zero gives an empty array, and
            // the entries are read one after another in buffer order.
            short length = readShort();
            ItemsUpdates = new ItemUpdate[length];

            for (int i = 0; i < length; i++)
            {
                ItemsUpdates[i] = this.readPacketData<ItemUpdate>();
            }
        }
    }
}

/*
 * Decodes a server packet that carries a list of items and a list of item effects, read from the
 * packet's buffer. readPacket reads two sections, each prefixed by its count: the items first,
 * then the effects. It fills the two public arrays for code that handles the packet later.
 */
namespace CalvoTra.Duelingblades.Items.SM
{
    using UnityEngine;
    using CalvoTra.DuelingBlades.Items;
    using CalvoTra.DuelingBlades.Items.PacketData;
    using CalvoTra.DuelingBlades.Network;
    using CalvoTra.UnityCommons.Network.Buffer;
    using CalvoTra.UnityCommons.Network;
    using CalvoTra.UnityCommons.Network.Server;

    public class SM_ITEMS : ServerPacketImpl
    {
        public ItemInfo[] ItemInfos;
        public ItemEffectData[] ItemEffects;

        public SM_ITEMS(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) : base(connection, protocol, readBuffer)
        {
        }

        public override void readPacket()
        {
            // Counts are read as 16-bit shorts, so a count of zero gives an empty array and the
            // loop is skipped.
            short inventoryItemCount = readShort();
            ItemInfos = new ItemInfo[inventoryItemCount];
            for (int i = 0; i < inventoryItemCount; i ++)
            {
                // Each item starts with its type tag, and the tag decides which data shape
                // follows; equipable entries are stored through the ItemInfo base type.
                ItemType type = (ItemType)this.readEnum(typeof(ItemType));

                switch (type)
                {
                    case ItemType.REGULAR:
                        ItemInfos[i] = this.readPacketData<ItemInfo>();
                        break;
                    case ItemType.EQUIPABLE:
                        ItemInfos[i] = this.readPacketData<EquippedItemInfo>();
                        break;
                }
            }
            
            // The effects section starts right after the last item, so it can only be read once
            // every item entry has been read.
            short effectCount = readShort();
            ItemEffects = new ItemEffectData[effectCount];

            for (int i = 0; i < effectCount; i++)
            {
                ItemEffects[i] = this.readPacketData<ItemEffectData>();
            }
        }
    }
}

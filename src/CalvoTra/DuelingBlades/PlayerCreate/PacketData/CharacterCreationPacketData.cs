/*
 * Packs a new character's hair, face, chest and pants choices as item-id and appearance-id pairs,
 * on top of the name and isMale values kept by the base class, so they can be written into an
 * outgoing packet.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.PacketData;
namespace CalvoTra.DuelingBlades.PlayerCreate.PacketData
{
    public class CharacterCreationPacketData : BaseCharacterInfo
    {

        public int HairItemId;
        public int HairAppearanceId;

        public int FaceItemId;
        public int FaceAppearanceId;

        public int ChestItemId;
        public int ChestAppearanceId;

        public int PantsItemId;
        public int PantsAppearanceId;

        public CharacterCreationPacketData() { }
        /// <summary>
        /// Each item gives two ids: the ItemId of its equippable template and the Id of its
        /// appearance. All four items must be non-null, because each one is read here without a
        /// check.
        /// </summary>
        public CharacterCreationPacketData(string name, bool isMale,
            EmulatedEquipableItem hairItem, EmulatedEquipableItem faceItem, EmulatedEquipableItem chestItem, EmulatedEquipableItem pantsItem) :
            base(name, isMale)
        {
            this.HairItemId = hairItem.EquippableItemTemplate.ItemId;
            this.HairAppearanceId = hairItem.Appearance.Id;

            this.FaceItemId = faceItem.EquippableItemTemplate.ItemId;
            this.FaceAppearanceId = faceItem.Appearance.Id;

            this.ChestItemId = chestItem.EquippableItemTemplate.ItemId;
            this.ChestAppearanceId = chestItem.Appearance.Id;

            this.PantsItemId = pantsItem.EquippableItemTemplate.ItemId;
            this.PantsAppearanceId = pantsItem.Appearance.Id;
        }

        /// <summary>
        /// The eight ints go out as hair, face, chest and pants pairs, with the base class fields
        /// written after them. Whoever reads the packet must use the same order, so moving any of
        /// these lines changes the wire format.
        /// </summary>
        public override void writeMe(IProtocol protocol, UnityCommons.Network.Buffer.ByteBuffer writeBuffer)
        {
            protocol.writeInt(writeBuffer, HairItemId);
            protocol.writeInt(writeBuffer, HairAppearanceId);

            protocol.writeInt(writeBuffer, FaceItemId);
            protocol.writeInt(writeBuffer, FaceAppearanceId);

            protocol.writeInt(writeBuffer, ChestItemId);
            protocol.writeInt(writeBuffer, ChestAppearanceId);

            protocol.writeInt(writeBuffer, PantsItemId);
            protocol.writeInt(writeBuffer, PantsAppearanceId);

            base.writeMe(protocol, writeBuffer);
        }

        public override void readMe(IProtocol protocol, UnityCommons.Network.Buffer.ByteBuffer readBuffer)
        {

        }
    }
}

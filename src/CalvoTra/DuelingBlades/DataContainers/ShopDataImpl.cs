/*
 * Loads the two shop inventories from the shops XML resource into lists that callers read through
 * the two properties. parseXml reads one buy_item_template list under blacksmith_shop and another
 * under item_shop, and turns each entry into a buy template. Blacksmith entries always become
 * equippable buy templates built through itemFactory. Item-shop entries become equippable ones
 * only when they carry appearance_id; otherwise they wrap an ItemTemplate looked up in
 * itemTemplateData. Both injected fields must be assigned before parsing, because both builders
 * read them.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.Items.Buy;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.Items;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
    public class ShopDataImpl : XMLDataImpl, ShopData
    {
        private static readonly string SHOPS_XML_FILE = "StaticData/shops";
        private static readonly string BLACKSMITH_SHOP_ELEMENT_NAME = "blacksmith_shop";
        private static readonly string ITEM_SHOP_ELEMENT_NAME = "item_shop";

        private static readonly string SHOP_ITEM_ELEMENT_NAME = "buy_item_template";
        private static readonly string ITEM_ID_ATTRIBUTE_NAME = "item_id";
        private static readonly string BUY_TEMPLATE_ID_ATTRIBUTE_NAME = "id";
        private static readonly string APPEARANCE_ID_ATTRIBUTE_NAME = "appearance_id";

        /// <summary>
        /// Used by createEmulatedEquippableItem; it must be set before parseXml runs.
        /// </summary>
        public ItemFactory itemFactory;
        /// <summary>
        /// Used by createBuyItem to turn item_id into an ItemTemplate; it must be set before
        /// parseXml runs.
        /// </summary>
        public ItemTemplateData itemTemplateData;

        private readonly List<BuyEquipableItemTemplate> blacksmithItems = new List<BuyEquipableItemTemplate>();
        /// <summary>
        /// Returns the same list instance that parseXml fills, not a copy.
        /// </summary>
        public List<BuyEquipableItemTemplate> BlacksmithItems
        {
            get
            {
                return blacksmithItems;
            }
        }

        private readonly List<BuyItemTemplate> itemShopItems = new List<BuyItemTemplate>();
        public List<BuyItemTemplate> ItemShopItems
        {
            get
            {
                return itemShopItems;
            }
        }

        public ShopDataImpl(XMLParser xmlParser) : base(xmlParser)
        {
        }

        protected override string GetXmlFilePath()
        {
            return SHOPS_XML_FILE;
        }

        protected override void parseXml(XMLElement rootElement)
        {
            // Both shop elements are used without a null check, so the XML needs both
            // blacksmith_shop and item_shop under the root.
            XMLElement blacksmithShopNode = rootElement.GetChild(BLACKSMITH_SHOP_ELEMENT_NAME);
            XMLElement itemShopNode = rootElement.GetChild(ITEM_SHOP_ELEMENT_NAME);

            foreach (XMLNode itemNode in blacksmithShopNode.GetChildren(SHOP_ITEM_ELEMENT_NAME))
            {
                blacksmithItems.Add(createEmulatedEquippableItem(itemNode));
            }

            foreach (XMLNode itemNode in itemShopNode.GetChildren(SHOP_ITEM_ELEMENT_NAME))
            {
                // The presence of appearance_id picks the builder. For example, id=3 item_id=40
                // appearance_id=7 yields an equippable template, while id=3 item_id=40 yields a
                // regular one.
                itemShopItems.Add(itemNode.AttributesMap.ContainsKey(APPEARANCE_ID_ATTRIBUTE_NAME) ? createEmulatedEquippableItem(itemNode) : createBuyItem(itemNode));
            }
        }

        private BuyItemTemplate createBuyItem(XMLNode node)
        {
            int templateId = node.AttributesMap[BUY_TEMPLATE_ID_ATTRIBUTE_NAME].IntValue();
            int itemId = node.AttributesMap[ITEM_ID_ATTRIBUTE_NAME].IntValue();

            // item_id must be a key in ItemTemplates; the template is looked up here, not created.
            ItemTemplate itemTemplate = itemTemplateData.ItemTemplates[itemId];

            return new BuyRegularItemTemplate(templateId, itemTemplate);
        }

        private BuyEquipableItemTemplate createEmulatedEquippableItem(XMLNode itemNode)
        {
            int templateId = itemNode.AttributesMap[BUY_TEMPLATE_ID_ATTRIBUTE_NAME].IntValue();
            int itemId = itemNode.AttributesMap[ITEM_ID_ATTRIBUTE_NAME].IntValue();
            // appearance_id is read without a ContainsKey check, so every node sent here must have
            // it, including every blacksmith entry.
            int appearanceId = itemNode.AttributesMap[APPEARANCE_ID_ATTRIBUTE_NAME].IntValue();

            EmulatedEquipableItem item = itemFactory.CreateEmulatedEquippableItem(itemId, appearanceId);

            return new BuyEquipableItemTemplate(templateId, item);
        }
    }
}

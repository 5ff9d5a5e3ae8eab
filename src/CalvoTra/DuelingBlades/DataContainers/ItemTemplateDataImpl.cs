/*
 * Reads item templates from a static XML resource into a dictionary keyed by item id and answers
 * queries over it. Each item_template element is parsed once: the shared attributes come first,
 * then the type attribute picks which template class is built, and type-specific attributes are
 * read only in that branch. Equippable items get their slot, class and stats from
 * createEquippableItem, while AP and XP bonus items read their own values inline. Elements whose
 * type has no case are logged and left out, and the diamond price is attached to every template
 * that was built.
 */
namespace CalvoTra.DuelingBlades.DataContainers
{
    using System.Collections.Generic;
    using System.Linq;

    using CalvoTra.DuelingBlades.Items;
    using CalvoTra.DuelingBlades.Player;
    using CalvoTra.DuelingBlades.Player.Items;
    using CalvoTra.UnityCommons.XML;

    using UnityEngine;

    /// <summary>
    /// Implementation of <see cref="ItemTemplateData"/>.
    /// </summary>
    public class ItemTemplateDataImpl : XMLDataImpl, ItemTemplateData
    {
        #region Static strings

        private static readonly string ITEM_TEMPLATE_DATA_XML_FILE = "StaticData/item_templates";
        private static readonly string ITEM_TEMPLATE_NODE_NAME = "item_template";
        private static readonly string ITEM_ID_ATTRIBUTE_NAME = "id";
        private static readonly string ITEM_NAME_ATTRIBUTE_NAME = "name";
        private static readonly string TYPE_ATTRIBUTE_NAME = "type";
        private static readonly string DESCRIPTION_ID_ATTRIBUTE_NAME = "description";
        private static readonly string BUY_PRICE_ATTRIBUTE_NAME = "buy_price";
        private static readonly string BUY_WITH_DIAMONDS_PRICE_ATTR_NAME = "diamond_buy_price";
        private static readonly string FB_PRICE_ATTRIBUTE_NAME = "fb_price";
        private static readonly string SELL_PRICE_ATTRIBUTE_NAME = "sell_price";
        private static readonly string DURATION_ATTRIBUTE_NAME = "duration";
        private static readonly string MULTIPLIER_ATTRIBUTE_NAME = "multipilier";
        private static readonly string EQUIP_SLOT_ATTRIBUTE_NAME = "equip_slot";
        private static readonly string PLAYER_CLASS_ATTRIBUTE_NAME = "player_class";
        private static readonly string DEFENSE_ATTRIBUTE_NAME = "defense";
        private static readonly string STRENGTH_ATTRIBUTE_NAME = "strength";
        private static readonly string AGILITY_ATTRIBUTE_NAME = "agility";
        private static readonly string ADD_AMOUNT_ATTRIBUTE_NAME = "add_amount";
        
        #endregion

        #region Fields
            
        /// <summary>
        /// Keyed by the id attribute; a later item_template with the same id overwrites an earlier
        /// one.
        /// </summary>
        private readonly Dictionary<int, ItemTemplate> itemTemplates;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds new instance of <see cref="ItemTemplateDataImpl"/>.
        /// </summary>
        /// <param name="xmlParser">Instance of <see cref="XMLParser"/>.</param>
        public ItemTemplateDataImpl(XMLParser xmlParser)
            : base(xmlParser)
        {
            itemTemplates = new Dictionary<int, ItemTemplate>();
        }
        
        #endregion
        
        /// <inheritdoc />
        public Dictionary<int, ItemTemplate> ItemTemplates
        {
            // Returns the dictionary itself, so callers see the live table and can change it.
            get { return itemTemplates; }
        }

        /// <inheritdoc />
        public IEnumerable<ItemTemplate> GetEquippableTemplates(EquipSlot equipSlot, PlayerClass playerClass)
        {
            // Where is deferred, so the filter runs when the result is enumerated and reflects the
            // dictionary at that moment. Only EquipableItemTemplate instances pass, and the is
            // check drops other template types before their slot or class is cast.
            return itemTemplates.Values.Where(
                s =>
                    s is EquipableItemTemplate && ((EquipableItemTemplate)s).Slot == equipSlot
                    && ((EquipableItemTemplate)s).PlayerClass == playerClass);       
        }

        private bool meetsEquippableFilter(EquipableItemTemplate equippableItemTemplate, EquipSlot equipSlot, PlayerClass playerClass)
        {
            return equippableItemTemplate.PlayerClass == playerClass
                && equippableItemTemplate.Slot == equipSlot;
        }

        protected override string GetXmlFilePath()
        {
            return ITEM_TEMPLATE_DATA_XML_FILE;
        }
        
        /// <inheritdoc />
        protected override void parseXml(XMLElement rootElement)
        {
            foreach (XMLNode itemNode in rootElement.GetChildren(ITEM_TEMPLATE_NODE_NAME))
            {
                var itemId = itemNode.AttributesMap[ITEM_ID_ATTRIBUTE_NAME].IntValue();
                var name = itemNode.AttributesMap[ITEM_NAME_ATTRIBUTE_NAME].value;
                var description = itemNode.AttributesMap[DESCRIPTION_ID_ATTRIBUTE_NAME].value;
                var itemType = itemNode.AttributesMap[TYPE_ATTRIBUTE_NAME].EnumValue<ItemType>();
                // buy_price, fb_price and diamond_buy_price are optional and default to 0;
                // sell_price below is required.
                var buyPrice = itemNode.AttributesMap.ContainsKey(BUY_PRICE_ATTRIBUTE_NAME) ? itemNode.AttributesMap[BUY_PRICE_ATTRIBUTE_NAME].IntValue() : 0;
                var fbPrice = itemNode.AttributesMap.ContainsKey(FB_PRICE_ATTRIBUTE_NAME) ? itemNode.AttributesMap[FB_PRICE_ATTRIBUTE_NAME].IntValue() : 0;
                // Every template is built as COMMON, since no rarity attribute is read.
                var rareType = RareType.COMMON;
                var sellPrice = itemNode.AttributesMap[SELL_PRICE_ATTRIBUTE_NAME].IntValue();
                var buyWithDiamondsPrice = itemNode.AttributesMap.ContainsKey(BUY_WITH_DIAMONDS_PRICE_ATTR_NAME) ? itemNode.AttributesMap[BUY_WITH_DIAMONDS_PRICE_ATTR_NAME].IntValue() : 0;
                
                ItemTemplate template = null;
                switch(itemType)
                {
                    case ItemType.EQUIPABLE:
                        template = createEquippableItem(buyPrice, sellPrice, name, description, itemNode, itemId, fbPrice, rareType, itemType);
                        break;
                    case ItemType.ADD_AP:
                        // add_amount is read only for ADD_AP items, so other types may leave it
                        // out.
                        var amount = itemNode.AttributesMap[ADD_AMOUNT_ATTRIBUTE_NAME].IntValue();
                        template = new ApItemTemplate(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, amount, itemType);
                        break;
                    case ItemType.XP_BONUS:
                        var multiplier = itemNode.AttributesMap[MULTIPLIER_ATTRIBUTE_NAME].IntValue();
                        // The duration is parsed as a float and the multiplier as an int; both are
                        // required for XP_BONUS.
                        var duration = itemNode.AttributesMap[DURATION_ATTRIBUTE_NAME].FloatValue();
                        template = new XpBonusItemTemplate(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, itemType, duration, multiplier);
                        break;
                    default:
                        // An unhandled type leaves the template null, so the check below skips the
                        // item instead of storing it.
                        Debug.LogError("Invalid item template type not handled for item: " + name);
                        break;
                }

                if (template != null)
                {
                    // The diamond price is set after construction because none of the constructors
                    // above take it; it is 0 when the attribute is absent.
                    template.SetBuyDiamondsPrice(buyWithDiamondsPrice);
                    itemTemplates[itemId] = template;
                }
            }
        }

        /// <summary>
        /// equip_slot and player_class are required and must parse as their enums, while defense,
        /// strength and agility default to 0; an element with only strength="5" gives defense 0,
        /// strength 5, agility 0.
        /// </summary>
        private EquipableItemTemplate createEquippableItem(int buyPrice, int sellPrice, string name, string description, XMLNode node, int itemId, int fbPrice, RareType rareType,
            ItemType itemType)
        {
            var slot = node.AttributesMap[EQUIP_SLOT_ATTRIBUTE_NAME].EnumValue<EquipSlot>();
            var playerClass = node.AttributesMap[PLAYER_CLASS_ATTRIBUTE_NAME].EnumValue<PlayerClass>();
            var defense = node.AttributesMap.ContainsKey(DEFENSE_ATTRIBUTE_NAME) ? node.AttributesMap[DEFENSE_ATTRIBUTE_NAME].IntValue() : 0;
            var strength = node.AttributesMap.ContainsKey(STRENGTH_ATTRIBUTE_NAME) ? node.AttributesMap[STRENGTH_ATTRIBUTE_NAME].IntValue() : 0;
            var agility = node.AttributesMap.ContainsKey(AGILITY_ATTRIBUTE_NAME) ? node.AttributesMap[AGILITY_ATTRIBUTE_NAME].IntValue() : 0;
            
            return new EquipableItemTemplate(itemId, name, description, buyPrice, sellPrice, fbPrice, rareType, slot, playerClass, defense, strength, agility, itemType);
        }
    }
}

/*
 * Names the request kinds a response can belong to: skills, class, missions, items, mail and
 * mobile transactions.
 */
namespace CalvoTra.DuelingBlades.Network.ResponseService
{
    public enum ResponsePacket
    {
        BUY_SKILL, EQUIP_SKILL, UNEQUIP_SKILL, SWITCH_CLASS, BUY_CLASS_PROGRESSION,
        START_MISSION, ABANDON_MISSION, USE_ITEM, SELL_ITEM, BUY_ITEM, DELETE_MAIL,
        MOBILE_TRANSACTION
    }
}

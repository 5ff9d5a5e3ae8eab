/*
 * Splits item log entries into consumable and equippable kinds.
 */
namespace CalvoTra.DuelingBlades.Items
{
    public enum ItemLogType { CONSUMABLE, EQUIPPABLE }
}

/*
 * Callback handed the RenderItem that was just equipped.
 */
using CalvoTra.DuelingBlades.Items;

namespace CalvoTra.DuelingBlades.Player
{
    public delegate void OnEquippedItem(RenderItem renderItem);
}

/*
 * An owned item: a unique id, a count that can be changed, its template, and use and can-use
 * checks against a player.
 */
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Items
{
	public interface Item
	{
		long UniqueId { get; }

		int Count { get; set; }

		ItemTemplate Template { get; }

        bool CanUseItem(GamePlayer player);

        void UseItem(GamePlayer player);
	}
}

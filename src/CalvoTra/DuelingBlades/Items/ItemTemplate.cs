/*
 * Holds one item type's static data and works out its prices. The buy price switches to the
 * credits price when the item counts as a FacebookPrice item. That requires both a positive
 * credits price and the FACEBOOK_ITEMS_ENABLED config flag. The diamond price is set separately
 * after construction.
 */
using CalvoTra.DuelingBlades.Config;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Analytics;

namespace CalvoTra.DuelingBlades.Items
{
	public abstract class ItemTemplate
	{
		/// <summary>
		/// Factor applied to FacebookPrice on the FRIENDSTER platform type; for example, a price of
		/// 5 becomes 500 credits.
		/// </summary>
		public static readonly int FRIENDSTER_CREDIT_MULTIPLIER = 100;
		
		public readonly int ItemId;
		public readonly string Name;
		public readonly string Description;
		public readonly RareType RareType;
		public readonly ItemType ItemType;
		public int SellPrice;
		private int FacebookPrice;
		private int BuyPrice;
		private int buyWithDiamondsPrice;
		
		public ItemTemplate(int itemId, string name, string description, int buyPrice, int sellPrice, int fbPrice, 
					RareType rareType, ItemType itemType) {
			ItemId = itemId;
			Name = name;
			Description = description;
			BuyPrice  = buyPrice;
			SellPrice = sellPrice;
			FacebookPrice = fbPrice;
			RareType = rareType;
			ItemType = itemType;
		}
		
		/// <summary>
		/// A sell price of 0 or below marks the item as not sellable.
		/// </summary>
		public bool IsSellable()
		{
			return SellPrice > 0;
		}

		/// <summary>
		/// Returns credits when IsFacebookItem holds, otherwise BuyPrice, the same value
		/// GetGoldPrice returns.
		/// </summary>
		public int GetBuyPrice()
		{
			return IsFacebookItem() ? GetCreditsPrice() : BuyPrice;
		}

		public int GetGoldPrice()
		{
			return BuyPrice;
		}

		public int GetCreditsPrice()
		{
			return PlatformService.platformType == PlatformType.FRIENDSTER ?
				FRIENDSTER_CREDIT_MULTIPLIER * FacebookPrice : FacebookPrice;
		}

		public bool IsFacebookItem()
		{
			return GetCreditsPrice() > 0 && GameConfig.GetBoolParam("FACEBOOK_ITEMS_ENABLED");
		}
		
		/// <summary>
		/// The default has no requirement; subclasses override it to restrict use.
		/// </summary>
		public virtual bool HasRequirements(GamePlayer player)
		{
			return true;
		}
		
		/// <summary>
		/// The diamond price stays 0 until this is called.
		/// </summary>
		public void SetBuyDiamondsPrice (int diamondPrice)
		{
			buyWithDiamondsPrice = diamondPrice;
		}
		
		public int GetDiamondsPrice ()
		{
			return buyWithDiamondsPrice;
		}

		public abstract void LogItemPurchase (AnalyticsService analyticService, int currentLevel, string currency, int price);
	}
}

/*
 * Draws one shop cell for an item on sale: a named background, an icon whose tooltip describes the
 * item template, a dimming overlay with a message when the item can't be bought, and the price
 * buttons. The buy slider item holds all the state and purchase logic. This class asks it what to
 * show each frame and calls BuyWithGold when the gold button is clicked. Every position is an
 * offset from the cell's top-left corner, and Draw must run inside an OnGUI pass.
 */
using db = CalvoTra.DuelingBlades;
using CalvoTra.UnityCommons.Util;
using CalvoTra.UnityCommons.Util.Window;
using CalvoTra.DuelingBlades.GUIUtility.Tooltip;
using CalvoTra.DuelingBlades.Inn.SliderItems;
using CalvoTra.DuelingBlades.Items;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Inn.gui.SliderItems
{
	public class BuyItemWindowItem : WindowItem
	{
		private static readonly int BACKGROUND_WIDTH = 88;
		private static readonly int BACKGROUND_HEIGHT = 114;
		
		private static readonly int ICON_WIDTH = 67;
		private static readonly int ICON_HEIGHT = 50;

		/// <summary>
		/// These are button slots relative to the cell. The gold and credits slots stack when both
		/// buttons show, and BUY_BUTTON_POS sits between them for a lone button.
		/// </summary>
		protected static readonly Rect BUY_WITH_GOLD_BUTTON_POS	= new Rect( 7f , 72f , 72.65f , 20f );
		protected static readonly Rect BUY_WITH_CREDITS_BUTTON_POS = new Rect( 7f , 90f , 72.65f , 20f );
		protected static readonly Rect BUY_BUTTON_POS   		= new Rect( 7f , 80f , 72.65f , 20f );

		protected readonly Texture2D goldIcon;
		protected readonly Texture2D coinsIcon;

		private BuyItemSliderItem buyItemSliderItem;
		
		public BuyItemWindowItem( BuyItemSliderItem buyItemSliderItem , Texture2D goldIcon , Texture2D coinsIcon ) {
			this.buyItemSliderItem = buyItemSliderItem;
			this.goldIcon = goldIcon;
			this.coinsIcon = coinsIcon;
		}
			
		#region WindowItem implementation

		public float Width {
			get {
				return BACKGROUND_WIDTH;
			}
		}

		public float Height {
			get {
				return BACKGROUND_HEIGHT;
			}
		}

		/// <summary>
		/// Draws in layers: the base first, so the constraint overlay covers it, and the buttons
		/// last, so they stay on top. It always returns false.
		/// </summary>
		public virtual bool Draw( float x , float y )
		{
			DrawBase( x , y );
			DrawPurchaseConstraints( x , y );
			DrawBuyButtons( x , y );

			return false;
		}
		#endregion

		private void DrawBase( float x , float y ) {
			GUI.Label( new Rect( x , y , BACKGROUND_WIDTH , BACKGROUND_HEIGHT ) , buyItemSliderItem.GetItemName() , GUI.skin.customStyles[ 27 ] );

			GUIStyle logoStyle = GUI.skin.customStyles[ 9 ];
			GUI.Label( 
				new Rect( x + 10 , y + 2 , ICON_WIDTH , ICON_HEIGHT ) , 
				new GUIContent( string.Empty , TooltipFactory.CreateItemTooltip( buyItemSliderItem.GetItemTemplate() ) ) ,
				logoStyle );
		}

		private void DrawPurchaseConstraints( float x , float y ) {
			// Ownership is checked first, so an owned item shows only the owned message even when
			// its class requirement also fails.
			if ( buyItemSliderItem.AlreadyOwnsItem() ) {
				GUI.DrawTexture( new Rect( x , y , Width , Height ) , EquipIconHelper.DimTexture );
				GUI.Label( new Rect( x - 5 , y + 20 , 100 , 8 ) , "Aquired" , GUI.skin.GetStyle( "RequireMessage" ) );
			} else if ( !buyItemSliderItem.MeetsClassRequirements() ) {
				GUI.DrawTexture( new Rect( x , y , Width , Height ) , EquipIconHelper.DimTexture );
				GUI.Label( new Rect( x + 12 , y , 10 , 10 ) , "Requires" , GUI.skin.customStyles[ 11 ] );
				GUI.Label( new Rect( x - 5 , y + 27 , 100 , 8 ) , buyItemSliderItem.GetRequiredClassDisplayedName() , GUI.skin.GetStyle( "RequireMessage" ) );
			}
		}

		protected void DrawBuyButtons( float x , float y )
		{
			int goldPrice = buyItemSliderItem.GetGoldPrice();
			int creditsPrice = buyItemSliderItem.GetCreditsPrice();
			bool showBuyWithGold = buyItemSliderItem.DisplayBuyWithGoldButton();
			bool showBuyWithDiamonds = buyItemSliderItem.DisplayBuyWithDiamondsButton();

			// Each button takes its stacked slot only when the other button also shows. For a cell
			// at (100, 50) with both shown, gold lands at (107, 122) and credits at (107, 140);
			// gold alone lands at (107, 130).
			Rect buyWithGoldButtonRect = showBuyWithDiamonds ? AddToRect( BUY_WITH_GOLD_BUTTON_POS , x , y ) : AddToRect( BUY_BUTTON_POS , x , y );
			Rect buyWithCreditsRect = showBuyWithGold ? AddToRect( BUY_WITH_CREDITS_BUTTON_POS , x , y ) : AddToRect( BUY_BUTTON_POS , x , y );

			if ( showBuyWithGold ) {
				// Whether the button counts as active only selects its style.
				if ( GUI.Button( buyWithGoldButtonRect , new GUIContent( buyItemSliderItem.GetGoldPrice().ToString() , goldIcon ) , buyItemSliderItem.IsBuyWithGoldButtonActive() ? GUI.skin.customStyles[ 3 ] : GUI.skin.customStyles[ 10 ] ) ) {
					buyItemSliderItem.BuyWithGold();
				}
			}
			
			if ( showBuyWithDiamonds ) {
				if ( GUI.Button( buyWithCreditsRect , new GUIContent( creditsPrice.ToString() , coinsIcon ) , buyItemSliderItem.IsBuyWithCreditsButtonActive() ? GUI.skin.customStyles[ 3 ] : GUI.skin.customStyles[ 10 ] ) ) {
				}
			}
		}
		/// <summary>
		/// Converts a cell-relative rect to screen coordinates by shifting its origin by (x, y) and
		/// keeping its size.
		/// </summary>
		private static Rect AddToRect( Rect rect , float x , float y ) {
			return new Rect( x + rect.x , y + rect.y , rect.width , rect.height );
		}
	}
}

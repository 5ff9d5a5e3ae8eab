/*
 * Popup button that closes the displayed popup and then has the platform service post a feed entry
 * of the chosen post type, together with AdditionalInfo.
 */
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	/// <summary>
	/// Button to construct and send a wall post.
	/// </summary>
	public class WallPostOption : ButtonOption {
		private PlatformService platformService;
		public FbWallPostType postType;
		/// <summary>
		/// The constructor does not set this, so PostFeed receives null unless it is assigned
		/// before the click.
		/// </summary>
		public string AdditionalInfo;

		private readonly PopupService popupService = DuelingBladesInjector.PopupService;
		
		public WallPostOption(ButtonOptionType optionType, PlatformService platformService, FbWallPostType postType) : base(optionType) {
			this.platformService = platformService;
			this.postType = postType;
		}

		public override void HandleEvent() {
			popupService.CloseDisplayedPopup();

			platformService.PostFeed(postType, AdditionalInfo);
		}
	}
}

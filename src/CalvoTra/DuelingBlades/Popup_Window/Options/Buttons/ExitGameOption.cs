using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Buttons {
	
	/// <summary>
	/// Button to quit the game.
	/// </summary>
	public class ExitGameOption : ButtonOption {
		/// <summary>
		/// Uses the OK button type and quits the application.
		/// </summary>
		public ExitGameOption():base(ButtonOptionType.OK) {
		}

		public override void HandleEvent() {
			Application.Quit();
		}
	}
}

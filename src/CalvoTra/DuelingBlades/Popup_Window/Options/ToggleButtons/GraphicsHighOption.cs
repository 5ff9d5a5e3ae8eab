using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons {
	/// <summary>
	/// Toggle buttons given to user to set their graphics options under the display panel.
	/// </summary>
	public class GraphicsHighOption : ToggleButtonOption {
		public GraphicsHighOption(GraphicsPlayerPrefsOption graphicsPlayerPrefsOption) : base(ToggleButtonOptionType.GRAPHICS_HIGH, graphicsPlayerPrefsOption) {
		}

		/// <summary>
		/// The shared selection is stored first, then the quality level is applied.
		/// </summary>
		public override void HandleEvent(int value) {
			base.HandleEvent(value);
			QualitySettings.currentLevel = QualityLevel.Fantastic;
		}

		/// <summary>
		/// Reports whether a graphics choice has been stored, regardless of which button made it.
		/// </summary>
		public override bool Has_DefaultValue_Int() {
			return graphicsPlayerPrefsOption.Has_PlayerPrefs_IntId();
		}

		public override int Get_DefaultValue_Int() {
			return graphicsPlayerPrefsOption.Get_PlayerPrefs_IntId();
		}
	}
}

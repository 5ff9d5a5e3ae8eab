/*
 * Base class for toggle buttons that share one GraphicsPlayerPrefsOption. Clicking a button stores
 * that button's id as the selected int, and Active compares each button's own id with the stored
 * value. Subclasses add their own effect and report the stored value.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Popup_Window.Options.ToggleButtons;

namespace CalvoTra.DuelingBlades.Popup_Window.Options {
	public abstract class ToggleButtonOption : PopupOption {
		public readonly ToggleButtonOptionType Id;
		protected GraphicsPlayerPrefsOption graphicsPlayerPrefsOption;
		
		public abstract bool Has_DefaultValue_Int();
		public abstract int Get_DefaultValue_Int();

		protected ToggleButtonOption(ToggleButtonOptionType Id, GraphicsPlayerPrefsOption graphicsPlayerPrefsOption) {
			this.Id = Id;
			this.graphicsPlayerPrefsOption = graphicsPlayerPrefsOption;
		}

		public virtual void HandleEvent(int value) {
			graphicsPlayerPrefsOption.Set_PlayerPrefs_IntId((int)Id);
		}

		public bool Active{
			get{	return graphicsPlayerPrefsOption.Get_PlayerPrefs_IntId() == (int)Id;	}
		}
	}
}

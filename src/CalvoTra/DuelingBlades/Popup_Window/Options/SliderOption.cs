/*
 * Base class for popup sliders. Subclasses apply each new value and report whether a stored
 * starting value exists and what it is.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Popup_Window.Options {
	public abstract class SliderOption : PopupOption {
		public SliderOptionType Id;

		public abstract void HandleEvent(float value);

		public abstract bool Has_DefaultValue(); 

		public abstract float Get_DafualtValue();

		protected SliderOption(SliderOptionType Id){
			this.Id = Id;
		}
	}
}

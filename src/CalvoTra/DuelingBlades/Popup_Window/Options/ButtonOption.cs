/*
 * Base class for popup buttons. Each subclass keeps a ButtonOptionType id and implements
 * HandleEvent for the click, and the longer constructor also sets a text replacement type and the
 * button text.
 */
using UnityEngine;


namespace CalvoTra.DuelingBlades.Popup_Window.Options {
	public abstract class ButtonOption:PopupOption {
		public ButtonOptionType Id;
		public TextOptionType ReplaceType;
		public string ButtonText;
		
		public abstract void HandleEvent();

		protected ButtonOption(ButtonOptionType Id){
			this.Id = Id;
		}
		
		protected ButtonOption(ButtonOptionType Id, TextOptionType textOptionType, string buttonText){
			this.Id = Id;
			this.ReplaceType = textOptionType;
			this.ButtonText = buttonText;
		}
	}


}

/*
 * Text substitution for popup strings: each "{" + Id + "}" in a text is replaced with Value. For
 * example, id BUY_OPTION_NAME with value "55" turns "Buy {BUY_OPTION_NAME}" into "Buy 55".
 */
namespace CalvoTra.DuelingBlades.Popup_Window.Options {
	
	public class TextOption:PopupOption {
		
		public readonly string Value;
		public readonly TextOptionType Id;
		
		public TextOption(TextOptionType id, string value){
			this.Id = id;
			this.Value = value;
		}

		public string TranslateString_TextOptions(string text){
			string replaceString="{"+Id+"}";
			return text.Replace(replaceString, Value);
		}

		public bool canTranslate(string text) {
			string replaceString="{"+Id+"}";
			return text.Contains(replaceString);
		}
	}
}

/*
 * Slider that sets the PlayMaker global float EffectsVolume and saves the same value to
 * PlayerPrefs under "SFX Volume", where it is read back as the slider's starting value.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Popup_Window.Options;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Sliders {
	/// <summary>
	/// Slider to alter SFX volume
	/// </summary>
	public class SFXVolumeOption:SliderOption {
		public SFXVolumeOption():base(SliderOptionType.SFX_VOLUME) {
		}

		public static readonly string SFX_VOLUME_PLAYER_PREFS_KEY = "SFX Volume";
		public static readonly string EFFECTS_VOLUME_GLOBAL_VAR_NAME = "EffectsVolume";

		public override void HandleEvent(float value) {
			PlayMakerGlobals.Instance.Variables.GetFsmFloat(EFFECTS_VOLUME_GLOBAL_VAR_NAME).Value = value;
			PlayerPrefs.SetFloat(SFX_VOLUME_PLAYER_PREFS_KEY, value);
			PlayerPrefs.Save();
		}

		public override bool Has_DefaultValue() {
			if (PlayerPrefs.HasKey(SFX_VOLUME_PLAYER_PREFS_KEY)) {
				return true;
			} else {
				return false;
			}
		}
		
		public override float Get_DafualtValue() {
			// When nothing is stored, the slider starts at 0.5. The PlayMaker variable is set only
			// in HandleEvent, so it keeps its current value until the first change.
			if (!Has_DefaultValue()) {
				return 0.5f;
			}else{
				return PlayerPrefs.GetFloat(SFX_VOLUME_PLAYER_PREFS_KEY);
			}
		}
	}
}

/*
 * Slider that sets the music volume on the AudioSource of the game container object. It also
 * stores the value in PlayerPrefs under a key taken from the music player container. Every public
 * method calls Init first, and Init looks these up once and keeps them.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Popup_Window.Options.Sliders {
	/// <summary>
	/// Slider to alter music volume
	/// </summary>
	public class MusicVolumeOption : SliderOption {
		
		private AudioSource audioComponent;
		private string MUSIC_VOLUME_PLAYER_PREFS_KEY;

		public MusicVolumeOption():base(SliderOptionType.MUSIC_VOLUME){
		}

		/// <summary>
		/// The lookup runs again on each call until an AudioSource has been found; if the container
		/// object is not found, both fields stay unset.
		/// </summary>
		private void Init() {
			if (audioComponent == null) {
				var container = GameObject.Find(GameContainer.GAME_CONTAINER_OBJECT_NAME);
				if (container != null) {
					audioComponent = (AudioSource)container.GetComponent("AudioSource");
					
					MusicPlayerContainer musicContainer = DuelingBladesInjector.MusicPlayerContainer;
					MUSIC_VOLUME_PLAYER_PREFS_KEY =musicContainer.mps. MUSIC_VOLUME_PLAYER_PREFS_KEY;
				}
			}
		}

		public override void HandleEvent(float value) {
			Init();
			
			if (audioComponent.volume != value) {
				audioComponent.volume = value;
			}
			
			PlayerPrefs.SetFloat(MUSIC_VOLUME_PLAYER_PREFS_KEY, value);
			PlayerPrefs.Save();
		}

		public override bool Has_DefaultValue() {
			Init();
			
			if (PlayerPrefs.HasKey(MUSIC_VOLUME_PLAYER_PREFS_KEY)) {
				return true;
			} else {
				return false;
			}
		}
		
		public override float Get_DafualtValue() {
			Init();
			
			if (!Has_DefaultValue()) {
				// When nothing is stored, the slider starts at half volume.
				return 0.5f;
			}
			
			return PlayerPrefs.GetFloat(MUSIC_VOLUME_PLAYER_PREFS_KEY);
		}
	}
}

/*
 * Base for character generators that initialize asynchronously. InitializeGenerator is a coroutine
 * that waits for the shared CharacterGenerator, builds a config string from gender plus the
 * subclass's appearance part, creates a generator and waits until its config is ready, then sets
 * isInitialized and raises OnGeneratorInitialized. Generate works only after that, and subclasses
 * supply the appearance config and the actual object creation. Cleanup waits for any pending
 * config before calling CleanMe.
 */
using System.Collections;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Creation {
	public abstract class BaseCharacterGenerator {
		public bool isInitialized = false;
		protected CharacterGenerator characterGenerator;
		protected Gender gender;
		protected PlayerClass playerClass;

		/// <summary>
		/// Default spawn point placed far from the origin when no position is given.
		/// </summary>
		private static readonly Vector3 DefaultObjectPosition = new Vector3(1000, 1000, 1000);
		protected static string DEFAULT_ANIMATION = "novice_changeidle";

		protected BaseCharacterGenerator(Gender gender, PlayerClass playerClass) {
			this.gender = gender;
			this.playerClass = playerClass;
		}

		internal event OnGeneratorInitialized OnGeneratorInitialized;

		/// <summary>
		/// Stays 0 until both the shared generator is ready and this instance's generator exists.
		/// </summary>
		public float InitializedProgress {
			get {
				float progress = 0;
				if (CharacterGenerator.ReadyToUse && characterGenerator != null) {
					progress = characterGenerator.CurrentConfigProgress;
				}
				return progress; 
			}
		}
		
		internal IEnumerator InitializeGenerator() {
			float startInitTime = Time.timeSinceLevelLoad;
			// Each yield return null resumes on the next frame, so these loops poll once per
			// frame.
			while (!CharacterGenerator.ReadyToUse) {
				yield return null;
			}
			string config = getConfig();
			Debug.Log("Attempting to create character with config: " + config);
			characterGenerator = CharacterGenerator.CreateWithConfig(config);
			while (!characterGenerator.ConfigReady) {
				yield return null;
			}
			isInitialized = true;
			if (OnGeneratorInitialized != null) {
				OnGeneratorInitialized(this);
			}
			Debug.Log("Init base char generator took : " + (Time.timeSinceLevelLoad-startInitTime));
		}

		public GameObject Generate() {
			return Generate(DefaultObjectPosition, Quaternion.identity);
		}

		public GameObject Generate(Vector3 position, Quaternion rotation) {
			// Guards against use before InitializeGenerator has finished.
			if (!isInitialized) {
				throw new System.Exception("CharacterGenerator was called before it was initialized!");
			}
			return generateCharacter(position, rotation);
		}

		protected abstract GameObject generateCharacter(Vector3 position, Quaternion rotation);

		public IEnumerator Cleanup() {
			// wait for config ready again or the game is destroyed if this is still running on load
			while (!characterGenerator.ConfigReady) {
				yield return null;
			}
			characterGenerator.CleanMe();
		}

		protected string getConfig() {
			// Lowercased gender, a pipe, then the subclass's appearance part, e.g. a male
			// character starts with "male|".
			string result = gender.ToString().ToLower() + "|";
			result += getAppearanceConfig();
			return result;
		}

		protected abstract string getAppearanceConfig();
	}
}

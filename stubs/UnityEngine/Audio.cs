// Stand-in for the Unity engine's audio (AudioSource, AudioClip): a source keeps its clip, volume,
// loop and whether it plays; nothing is heard. Not Unity; only the members the game calls.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		private float sourceVolume = 1f;

		public AudioClip clip;
		public bool loop;

		public float volume
		{
			get { return sourceVolume; }
			set { sourceVolume = Mathf.Clamp01(value); }
		}

		public bool isPlaying { get; private set; }

		/// <summary>
		/// Plays the clip; without a clip nothing plays.
		/// </summary>
		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}

using UnityEngine;

/// <summary>
/// The music clips, set in the inspector of the game container, and the key the music volume is
/// saved under.
/// </summary>
public class MusicPlayerSettings : MonoBehaviour
{
    public readonly string MUSIC_VOLUME_PLAYER_PREFS_KEY = "Music Volume";

    public AudioClip MainMenuMusic;
    public AudioClip PlayerCreationMusic;
    public AudioClip BattleMusic;
    public AudioClip WinningMusic;
    public AudioClip LoosingMusic;
}

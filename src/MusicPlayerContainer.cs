using CalvoTra.DuelingBlades.LoadLevelUtility;
using UnityEngine;

/// <summary>
/// Plays the game's music through the audio source of the game container, with the clips of its
/// MusicPlayerSettings.
/// </summary>
public class MusicPlayerContainer
{
    /// <summary>
    /// Set by the injector from the game container.
    /// </summary>
    public MusicPlayerSettings mps;

    private AudioSource audioSource;

    /// <summary>
    /// Takes the container's audio source and gives it the saved music volume, half volume until
    /// one is saved.
    /// </summary>
    public void Initialize()
    {
        audioSource = mps.GetComponent<AudioSource>();
        audioSource.volume = PlayerPrefs.HasKey(mps.MUSIC_VOLUME_PLAYER_PREFS_KEY) ? PlayerPrefs.GetFloat(mps.MUSIC_VOLUME_PLAYER_PREFS_KEY) : 0.5f;
    }

    /// <summary>
    /// Starts the level's music from its beginning, even when it is already playing; every battle
    /// scene has the battle music, a level without music of its own stops the music.
    /// </summary>
    public void ForcePlayMusicScene(DuelingBladesLevel level)
    {
        AudioClip music = null;
        if (level == DuelingBladesLevel.MainMenu)
        {
            music = mps.MainMenuMusic;
        }
        else if (level == DuelingBladesLevel.PlayerCreation)
        {
            music = mps.PlayerCreationMusic;
        }
        else if (DuelingBladesLevelUtil.IsBattleScene(level))
        {
            music = mps.BattleMusic;
        }
        Play(music, true);
    }

    /// <summary>
    /// Played once at the end of a won battle.
    /// </summary>
    public void PlayWinningMusic()
    {
        Play(mps.WinningMusic, false);
    }

    /// <summary>
    /// Played once at the end of a lost battle.
    /// </summary>
    public void PlayLoosingMusic()
    {
        Play(mps.LoosingMusic, false);
    }

    private void Play(AudioClip music, bool loop)
    {
        audioSource.Stop();
        audioSource.clip = music;
        audioSource.loop = loop;
        if (music != null)
        {
            audioSource.Play();
        }
    }
}

/*
 * Plays game sounds and background music from a singleton. Each SoundID gets its own AudioSource,
 * added on first use and indexed by the enum value, so a sound restarts its own source rather than
 * stacking copies. Music uses one looping source created on the first PlayMusic. Clips are taken
 * from the serialized arrays by enum index.
 */
using UnityEngine;

public enum SoundID
{
    Appear,
    Bonus,
    Clear,
    Disappear,
    Excellent,
    Explode,
    Fall,
    Fantastic,
    Lose,
    MissionComplete,
    Next,
    SelectCorrect,
    SelectWrong,
    Slide,
    Win,
    Wonderful,
}

public enum MusicID
{
    BGM,
}

public enum SoundType
{
    Normal,
    /// <summary>
    /// Not started again while it is still playing.
    /// </summary>
    Only,
}

/// <summary>
/// One AudioSource a sound and one for the music, which goes on across scenes. A clip that is not
/// assigned is a silent placeholder named for its ID.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    [SerializeField]
    private AudioClip[] _sounds = new AudioClip[0];

    [SerializeField]
    private AudioClip[] _musics = new AudioClip[0];

    /// <summary>
    /// Sized to the number of SoundID values, so every id has a slot however many clips are
    /// assigned.
    /// </summary>
    private AudioSource[] _soundSources = new AudioSource[System.Enum.GetValues(typeof(SoundID)).Length];

    private AudioSource _musicSource;

    public static void PlaySound(SoundID id, SoundType type = SoundType.Normal)
    {
        AudioSource source = Instance.GetSource(id);

        // With Only, a call is dropped while that same id is sounding; Normal restarts it from the
        // beginning.
        if (type == SoundType.Only && source.isPlaying)
            return;

        source.Play();
    }

    public static void SafeStopSound(SoundID id)
    {
        // Reads the field rather than Instance, so stopping never creates a manager.
        if (_instance != null)
            _instance.GetSource(id).Stop();
    }

    public static void PlayMusic(MusicID id)
    {
        SoundManager soundManager = Instance;

        if (soundManager._musicSource == null)
        {
            soundManager._musicSource = soundManager.gameObject.AddComponent<AudioSource>();
            soundManager._musicSource.loop = true;
        }

        // The clip is swapped and restarted even when the same music is already playing.
        soundManager._musicSource.clip = GetClip(soundManager._musics, (int)id, id.ToString());
        soundManager._musicSource.Play();
    }

    public static void StopMusic()
    {
        if (Instance._musicSource != null)
            Instance._musicSource.Stop();
    }

    public static bool IsPlayingMusic()
    {
        return (Instance._musicSource != null) && Instance._musicSource.isPlaying;
    }

    private AudioSource GetSource(SoundID id)
    {
        int index = (int)id;

        if (_soundSources[index] == null)
        {
            _soundSources[index] = gameObject.AddComponent<AudioSource>();
            // The clip is picked once, when the source is created; later changes to the array
            // don't reach that source.
            _soundSources[index].clip = GetClip(_sounds, index, id.ToString());
        }

        return _soundSources[index];
    }

    private static AudioClip GetClip(AudioClip[] clips, int index, string name)
    {
        // The enum value is used as the array position, so the inspector order must follow the
        // enum.
        if (index < clips.Length && clips[index] != null)
            return clips[index];

        // Half a second of silence.
        return AudioClip.Create(name, 22050, 1, 44100, false);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's music, sound effects, looping sound effects (by tag, each with a start, a loop and an
/// end clip) and voice-overs on AudioSources of its own GameObject. Music clips load from
/// Resources/Audio/Music/&lt;name&gt;; a VO path loads from Resources/Audio/VO/&lt;Language&gt;/&lt;path&gt; when
/// UseLocalizedVO is set, else from Resources/Audio/VO/&lt;path&gt;. The music mute flag mutes the music; the
/// SFX mute flag mutes the sound effects and the VOs.
/// </summary>
public class AudioManager : SingletonComponent<AudioManager>
{
    private const string MUSIC_PATH = "Audio/Music/";
    private const string VO_PATH = "Audio/VO/";
    private const float MUSIC_FADE_OUT_TIME = 0.5f;

    private class LoopingSFX
    {
        public AudioSource m_Source;
        public AudioClip m_Loop;
        public AudioClip m_End;
    }

    private AudioSource m_MusicSource;
    private AudioSource m_VOSource;
    private readonly List<AudioSource> m_SFXSources = new List<AudioSource>();
    private readonly Dictionary<string, LoopingSFX> m_LoopingSFX = new Dictionary<string, LoopingSFX>();

    private float m_MusicVolume = 1f;
    private bool m_IsMusicFadingOut;
    private bool m_IsMusicMuted;
    private bool m_IsSFXMuted;
    private bool m_IsPaused;
    private bool m_UseLocalizedVO;

    //----------------------------------------------------------------------------------

    /// <summary>
    /// Creates the music and VO sources once, and takes the mute flags from the saved settings.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (m_MusicSource == null)
        {
            m_MusicSource = gameObject.AddComponent<AudioSource>();
            m_VOSource = gameObject.AddComponent<AudioSource>();
        }

        IsMusicMuted = !SaveManager.Instance.IsMusicOn;
        IsSFXMuted = !SaveManager.Instance.IsSFXOn;
    }

    //----------------------------------------------------------------------------------
    #region Settings

    public bool IsMusicMuted
    {
        get { return m_IsMusicMuted; }
        set
        {
            m_IsMusicMuted = value;
            m_MusicSource.mute = value;
        }
    }

    public bool IsSFXMuted
    {
        get { return m_IsSFXMuted; }
        set
        {
            m_IsSFXMuted = value;
            m_VOSource.mute = value;
            foreach (AudioSource source in m_SFXSources)
            {
                source.mute = value;
            }
        }
    }

    /// <summary>
    /// Whether VOs load from the folder of the current language.
    /// </summary>
    public bool UseLocalizedVO
    {
        get { return m_UseLocalizedVO; }
        set { m_UseLocalizedVO = value; }
    }

    /// <summary>
    /// Pauses every sound; they resume once CBWrapper.ShouldPauseVOSFX is cleared (the ad that paused them is over).
    /// </summary>
    public void PauseAll()
    {
        m_IsPaused = true;
        foreach (AudioSource source in AllSources())
        {
            source.Pause();
        }
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region Music

    /// <summary>
    /// Plays the clip as the music from startTime; without restart, the clip already playing as the music goes on.
    /// </summary>
    public void PlayMusic(AudioClip clip, bool loop = true, float volume = 1f, bool restart = true, float startTime = 0f)
    {
        m_IsMusicFadingOut = false;
        m_MusicVolume = volume;
        m_MusicSource.volume = volume;
        m_MusicSource.loop = loop;

        if (!restart && m_MusicSource.clip == clip && m_MusicSource.isPlaying)
        {
            return;
        }

        m_MusicSource.clip = clip;
        m_MusicSource.Play();
        m_MusicSource.time = startTime;
    }

    /// <summary>
    /// Plays, once, the music clip of that name.
    /// </summary>
    public void PlayMusic(string musicPath, float volume = 1f)
    {
        PlayMusic(LoadMusic(musicPath), false, volume);
    }

    /// <summary>
    /// Loops one of the main menu tracks (GameConstants.MAIN_MENU_TRACKS), leaving it alone if it already
    /// plays. The tracks are layers of one tune: with keepTime the new track starts where the main menu
    /// track playing is.
    /// </summary>
    public void PlayMainMenuMusic(string track, bool keepTime = false)
    {
        bool isMainMenuTrackPlaying = m_MusicSource.isPlaying && m_MusicSource.clip != null
                                      && Array.IndexOf(GameConstants.MAIN_MENU_TRACKS, m_MusicSource.clip.name) >= 0;
        float startTime = keepTime && isMainMenuTrackPlaying ? m_MusicSource.time : 0f;
        PlayMusic(LoadMusic(track), true, 1f, false, startTime);
    }

    /// <summary>
    /// Fades the music out, or stops it at once.
    /// </summary>
    public void StopMusic(bool immediately = false)
    {
        if (immediately)
        {
            m_IsMusicFadingOut = false;
            m_MusicSource.Stop();
        }
        else
        {
            m_IsMusicFadingOut = m_MusicSource.isPlaying;
        }
    }

    private AudioClip LoadMusic(string musicPath)
    {
        return Resources.Load<AudioClip>(MUSIC_PATH + musicPath);
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region SFX

    public void PlaySFX(AudioClip clip)
    {
        AudioSource source = GetFreeSFXSource();
        source.clip = clip;
        source.loop = false;
        source.volume = 1f;
        source.Play();
    }

    /// <summary>
    /// Stops the sound effect wherever it plays.
    /// </summary>
    public void StopSFX(AudioClip clip)
    {
        foreach (AudioSource source in m_SFXSources)
        {
            if (source.clip == clip)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Plays the start clip once, then the loop clip until the tag is stopped. A tag that plays already is
    /// started again, unless restartIfPlaying is false.
    /// </summary>
    public void PlayLoopingSFX(string tag, AudioClip start, AudioClip loop, AudioClip end, float volume = 1f, bool restartIfPlaying = true)
    {
        if (m_LoopingSFX.ContainsKey(tag))
        {
            if (!restartIfPlaying)
            {
                return;
            }
            StopLoopingSFX(tag, false);
        }

        LoopingSFX sfx = new LoopingSFX();
        sfx.m_Source = GetFreeSFXSource();
        sfx.m_Loop = loop;
        sfx.m_End = end;
        sfx.m_Source.volume = volume;
        sfx.m_Source.clip = start != null ? start : loop;
        sfx.m_Source.loop = start == null;
        sfx.m_Source.Play();
        m_LoopingSFX[tag] = sfx;
    }

    /// <summary>
    /// Stops the tag's loop and, when playEnd is set, plays its end clip.
    /// </summary>
    public void StopLoopingSFX(string tag, bool playEnd = true)
    {
        LoopingSFX sfx;
        if (!m_LoopingSFX.TryGetValue(tag, out sfx))
        {
            return;
        }

        m_LoopingSFX.Remove(tag);
        sfx.m_Source.Stop();

        if (playEnd && sfx.m_End != null)
        {
            PlaySFX(sfx.m_End);
        }
    }

    public void StopAllLoopingSFX()
    {
        foreach (string tag in new List<string>(m_LoopingSFX.Keys))
        {
            StopLoopingSFX(tag, false);
        }
    }

    public bool IsLoopingSFXPlaying(string tag)
    {
        return m_LoopingSFX.ContainsKey(tag);
    }

    private AudioSource GetFreeSFXSource()
    {
        foreach (AudioSource source in m_SFXSources)
        {
            if (!source.isPlaying && !IsLooping(source))
            {
                return source;
            }
        }

        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        newSource.mute = m_IsSFXMuted;
        m_SFXSources.Add(newSource);
        return newSource;
    }

    private bool IsLooping(AudioSource source)
    {
        foreach (LoopingSFX sfx in m_LoopingSFX.Values)
        {
            if (sfx.m_Source == source)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    //----------------------------------------------------------------------------------
    #region VO

    /// <summary>
    /// The length, in seconds, of the VO at that path.
    /// </summary>
    public float GetVOLength(string voPath)
    {
        return LoadVO(voPath).length;
    }

    /// <summary>
    /// Plays the VO at that path in place of the one playing.
    /// </summary>
    public void PlayVO(string voPath)
    {
        m_VOSource.clip = LoadVO(voPath);
        m_VOSource.Play();
    }

    public void StopVO()
    {
        m_VOSource.Stop();
        m_VOSource.clip = null;
    }

    /// <summary>
    /// True from PlayVO until the VO has played to its end or been stopped (a paused VO is still playing).
    /// </summary>
    public bool IsVOPlaying
    {
        get { return m_VOSource.clip != null && (m_VOSource.isPlaying || m_IsPaused); }
    }

    private AudioClip LoadVO(string voPath)
    {
        string folder = m_UseLocalizedVO ? VO_PATH + LocalizationManager.Instance.Language + "/" : VO_PATH;
        return Resources.Load<AudioClip>(folder + voPath);
    }

    #endregion

    //----------------------------------------------------------------------------------

    private void Update()
    {
        if (m_IsPaused && !CBWrapper.ShouldPauseVOSFX)
        {
            m_IsPaused = false;
            foreach (AudioSource source in AllSources())
            {
                source.UnPause();
            }
        }

        if (m_IsPaused)
        {
            return;
        }

        if (m_IsMusicFadingOut)
        {
            m_MusicSource.volume -= m_MusicVolume * Time.unscaledDeltaTime / MUSIC_FADE_OUT_TIME;
            if (m_MusicSource.volume <= 0f)
            {
                m_IsMusicFadingOut = false;
                m_MusicSource.Stop();
            }
        }

        foreach (LoopingSFX sfx in m_LoopingSFX.Values)
        {
            if (!sfx.m_Source.loop && !sfx.m_Source.isPlaying)
            {
                sfx.m_Source.clip = sfx.m_Loop;
                sfx.m_Source.loop = true;
                sfx.m_Source.Play();
            }
        }
    }

    private List<AudioSource> AllSources()
    {
        List<AudioSource> sources = new List<AudioSource>(m_SFXSources);
        sources.Add(m_MusicSource);
        sources.Add(m_VOSource);
        return sources;
    }
}

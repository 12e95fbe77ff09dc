/*
 * Plays sound effects and music for the game. Awake loads the effect clips from Resources and adds
 * two AudioSources to this GameObject, one shared by all effects and one for music. It must run
 * before any static method, since they all reach the component through Instance or the static
 * source fields. Music changes go through the FadeMusic coroutine, and volumes come from Settings
 * and are saved to PlayerPrefs when changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class AudioManager : Singleton<AudioManager>
{
    #region Inspector properties

    private bool _muted;
    /// <summary>
    /// Filled in Awake with an entry for each Sounds value from 0 to 10; the resource name is Sound
    /// followed by the member name, and an entry is null when that resource was not found.
    /// </summary>
    private Dictionary<Sounds, AudioClip> _audioClips;
    private static List<AudioSource> _audioSources = new List<AudioSource>();

    //there can be only one music source at the same time
    private static AudioSource _musicSource = null;
    /// <summary>
    /// Every PlaySound call plays through this one source with PlayOneShot, so overlapping effects
    /// share its volume.
    /// </summary>
    private static AudioSource _soundSource = null;

    #endregion

    #region Methods


    protected AudioManager()
    {
    }

    public void Awake()
    {
        _audioClips = new Dictionary<Sounds, AudioClip>();
        for (int i = 0; i < 11; ++i)
        {
            _audioClips.Add((Sounds)i, Resources.Load("Sound" + ((Sounds)i).ToString()) as AudioClip);
        }

        _soundSource = gameObject.AddComponent<AudioSource>();
        _musicSource = gameObject.AddComponent<AudioSource>();

        _soundSource.playOnAwake = false;
        _musicSource.playOnAwake = false;
    }

    /// <summary>
    /// Missing keys fall back to 1.0; the result is true only when both keys were saved, so false
    /// means a default was used.
    /// </summary>
    public static bool TryLoadSettings()
    {
        if (PlayerPrefs.HasKey("MusicVolume"))
            Settings.MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
        else
            Settings.MusicVolume = 1.0f;

        if (PlayerPrefs.HasKey("SoundVolume"))
            Settings.SoundVolume = PlayerPrefs.GetFloat("SoundVolume");
        else
            Settings.SoundVolume = 1.0f;

        return PlayerPrefs.HasKey("MusicVolume") && PlayerPrefs.HasKey("SoundVolume");
    }

    //Use this function to play sound (universal volume)
    public static void PlaySound(Sounds sound)
    {
        // Zero volume returns before the lookup; the indexer throws KeyNotFoundException for a
        // value with no entry.
        if (Settings.SoundVolume == 0.0f)
        {
            return;
        }

        AudioClip clip = Instance._audioClips[sound];

        if (clip != null)
        {
            _soundSource.volume = Settings.SoundVolume;
            _soundSource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogWarning("<AudioManager> No such clip at resources folder");
        }
    }

    public static void PlayMusic(Music music, bool loop)
    {
        Instance.StopAllCoroutines();
        // StartCoroutine runs CrossFadeMusic up to its first yield before returning, so its
        // isPlaying check sees the previous track; while muted no fade runs.
        if (!Instance._muted)
            Instance.StartCoroutine(Instance.CrossFadeMusic());

        _musicSource.clip = Resources.Load("Music" + music.ToString()) as AudioClip;
        _musicSource.loop = loop;
        if (_musicSource.clip == null)
        {
            Debug.LogWarning("<AudioManager> No such clip at resources folder");
            return;
        }

        _musicSource.Play();
    }

    public static void PauseSound()
    {
        RemoveEmptyAudioSources();
        foreach (AudioSource source in _audioSources)
        {
            source.Pause();
        }
    }

    public static void PauseMusic()
    {
        _musicSource.Pause();
    }

    public static void StopMusic()
    {
        Instance.StopAllCoroutines();
        // Fades from Settings.MusicVolume to 0 over one second, then calls StopMusicImmiedietly;
        // nothing happens when no music is playing.
        if (_musicSource != null && _musicSource.isPlaying)
            Instance.StartCoroutine(Instance.FadeMusic(Settings.MusicVolume, 0.0f, 1.0f, StopMusicImmiedietly));
    }

    public static void StopMusicImmiedietly()
    {
        _musicSource.Stop();
    }

    IEnumerator CrossFadeMusic()
    {
        // The fade-out runs only when music was playing at a nonzero volume; the fade-in from 0
        // always follows.
        if (_musicSource.isPlaying && Settings.MusicVolume > 0.0f)
            yield return FadeMusic(Settings.MusicVolume, 0, 1, null);

        yield return FadeMusic(0, Settings.MusicVolume, 1);
    }

    IEnumerator FadeMusic(float source, float destination, float overTime = 1.0f, System.Action callback = null)
    {
        float startTime = Time.time;

        while (Time.time < startTime + overTime)
        {
            // The fraction is elapsed time over overTime: fading 1 to 0 over 1 second, a frame at
            // 0.25 seconds sets 0.75.
            _musicSource.volume = Mathf.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }

        // The last loop frame stops short of the target, so the exact destination is set before
        // the callback.
        _musicSource.volume = destination;
        if (callback != null)
            callback();
    }

    public static void Pause()
    {
        PauseSound();
        PauseMusic();
    }

    public static void ClearSounds()
    {
        RemoveEmptyAudioSources();
        for(int i = 0; i < _audioSources.Count; ++i)
            Destroy(_audioSources[i].gameObject);

        _audioSources.Clear();
    }

    public static void ClearMusic()
    {
        // ResumeMusic and OnMusicVolumeChange add a fresh AudioSource when they find this field
        // null.
        Destroy(_musicSource);
        _musicSource = null;
    }

    public static void Clear()
    {
        ClearSounds();
        ClearMusic();
    }

    public static void ResumeSound()
    {
        RemoveEmptyAudioSources();
        foreach (AudioSource source in _audioSources)
        {
            source.UnPause();
        }
    }

    public static void ResumeMusic()
    {
        _musicSource = (_musicSource != null) ? _musicSource : Instance.gameObject.AddComponent<AudioSource>();

        _musicSource.UnPause();
    }

    public static void Resume()
    {
        ResumeSound();
        ResumeMusic();
    }

    public static void OnSoundVolumeChange(float val)
    {
        PlayerPrefs.SetFloat("SoundVolume", val);

        RemoveEmptyAudioSources();

        Settings.SoundVolume = val;
        foreach (AudioSource source in _audioSources)
        {
            source.volume = val;
        }
    }

    public static void OnMusicVolumeChange(float val)
    {
        // Exactly 0 marks the manager muted, which makes PlayMusic skip its crossfade.
        Instance._muted = (val == 0.0f);
        PlayerPrefs.SetFloat("MusicVolume", val);
        Settings.MusicVolume = val;

        _musicSource = (_musicSource != null) ? _musicSource : Instance.gameObject.AddComponent<AudioSource>();
        _musicSource.volume = val;
    }


    static void RemoveEmptyAudioSources()
    {
        // Unity's overloaded == makes a destroyed AudioSource equal null, so this drops sources
        // whose objects were destroyed.
        _audioSources.RemoveAll((AudioSource audio) => { return audio == null; });
    }

    static AudioSource PlayClipAt(AudioClip clip, Vector3 pos, float volume)
    {
        GameObject tempGO = new GameObject("OneShoot");
        tempGO.transform.position = pos;
        AudioSource aSource = tempGO.AddComponent<AudioSource>();
        aSource.clip = clip;
        aSource.volume = volume;
        aSource.Play();
        // The temporary object is destroyed after clip.length seconds, so the returned source is
        // valid only until then.
        Destroy(tempGO, clip.length);
        return aSource;
    }

    /// <summary>
    /// Modify pitch of sounds.
    /// </summary>
    ///<remarks> Do not multiple values</remarks>
    static public void PitchSound(float val)
    {
        RemoveEmptyAudioSources();

        foreach (AudioSource source in _audioSources)
        {
            // Pitch is set outright, so repeated calls replace rather than compound it.
            source.pitch = val;
        }
    }

    static void SetMute(bool val)
    {
       
    }
    #endregion
}

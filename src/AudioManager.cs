/*
 * Plays audio through one lazily created object that survives scene loads. Clips are loaded by
 * Resources path and cached per path. Sound effects share one AudioSource, background music uses a
 * second fixed source, and each PlayMusic call adds its own AudioSource that is tracked under a
 * new GUID string. The master volume multiplies every channel, so setting it re-applies volume to
 * all tracked music and to the background source. Update removes tracked music whose source has
 * stopped playing and destroys that source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects, tracked music loops (by id or path) and one background-music channel, on an object
/// kept across scenes. Clip paths are Resources paths.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// One tracked music entry. volume is the caller's base volume, kept so a later master volume
    /// change can rescale source.volume.
    /// </summary>
    private class Music
    {
        public AudioSource source;
        public string path;
        public float volume;
    }

    private static AudioManager m_instance;

    private float m_volume = 1;
    private float m_bgMusicVolume = 1;
    private AudioSource m_effectSource;
    private AudioSource m_bgSource;
    private Dictionary<string, Music> m_musics = new Dictionary<string, Music>();
    private Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Made on first use, and made again if its object was destroyed.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so a manager lost
            // with its object is rebuilt here with fresh sources and empty caches.
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                // Awake runs inside AddComponent, so both fixed sources exist before Instance
                // returns.
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Scales everything played, including music already playing.
    /// </summary>
    public float volume
    {
        get { return m_volume; }
        set
        {
            m_volume = value;
            foreach (Music item in m_musics.Values)
            {
                // For example, a base volume of 0.5 under a master of 0.8 plays at 0.4.
                item.source.volume = item.volume * m_volume;
            }
            UpdateBgVolume();
        }
    }

    public float bgMusicVolume
    {
        get { return m_bgMusicVolume; }
        set
        {
            m_bgMusicVolume = value;
            UpdateBgVolume();
        }
    }

    void Awake()
    {
        m_effectSource = gameObject.AddComponent<AudioSource>();
        m_effectSource.playOnAwake = false;
        m_bgSource = gameObject.AddComponent<AudioSource>();
        m_bgSource.playOnAwake = false;
    }

    AudioClip LoadClip(string path)
    {
        AudioClip clip;
        // A cached null, whether the path was not found or the clip was destroyed, is loaded again
        // on every call rather than remembered as missing.
        if (!m_clips.TryGetValue(path, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(path);
            m_clips[path] = clip;
        }
        return clip;
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        PlaySoundEffect(LoadClip(path), volume, delay);
    }

    /// <summary>
    /// One-shot; delay is in seconds of game time.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0)
    {
        if (clip == null)
        {
            return;
        }
        // The delayed call re-enters with delay 0 after WaitForSeconds, so the master volume is
        // read when the sound plays, not when it was requested.
        if (delay > 0)
        {
            StartCoroutine(DelayPlay(clip, volume, delay));
            return;
        }
        Debug.Log("AudioManager: sound " + clip.name);
        m_effectSource.PlayOneShot(clip, volume * m_volume);
    }

    IEnumerator DelayPlay(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySoundEffect(clip, volume, 0);
    }

    public string PlayMusic(string path, float volume = 1, bool loop = false, bool stopOthers = false)
    {
        return PlayMusic(LoadClip(path), volume, loop, stopOthers, path);
    }

    /// <summary>
    /// Returns the id that StopMusicByGUID takes; stopOthers first stops every other music entry.
    /// </summary>
    public string PlayMusic(AudioClip clip, float volume = 1, bool loop = false, bool stopOthers = false)
    {
        // Music started from a clip is tracked under the clip's name as its path, so
        // StopMusicByPath with that name stops it too.
        return PlayMusic(clip, volume, loop, stopOthers, clip != null ? clip.name : null);
    }

    string PlayMusic(AudioClip clip, float volume, bool loop, bool stopOthers, string path)
    {
        // Stopping comes before the null check, so stopOthers with a missing clip still silences
        // every tracked music and then returns null.
        if (stopOthers)
        {
            // The keys are copied because StopMusicByGUID removes entries from the dictionary
            // during the loop.
            foreach (string id in new List<string>(m_musics.Keys))
            {
                StopMusicByGUID(id);
            }
        }
        if (clip == null)
        {
            return null;
        }
        Music music = new Music();
        music.path = path;
        music.volume = volume;
        // Each entry owns its AudioSource on this object; StopMusicByGUID stops and destroys it.
        music.source = gameObject.AddComponent<AudioSource>();
        music.source.playOnAwake = false;
        music.source.clip = clip;
        music.source.loop = loop;
        music.source.volume = volume * m_volume;
        music.source.Play();
        string guid = Guid.NewGuid().ToString();
        m_musics[guid] = music;
        Debug.Log("AudioManager: music " + clip.name + (loop ? " (loop)" : ""));
        return guid;
    }

    public void StopMusicByGUID(string guid)
    {
        Music music;
        // A null or unknown id does nothing, so stopping the same id twice has no effect.
        if (guid != null && m_musics.TryGetValue(guid, out music))
        {
            m_musics.Remove(guid);
            music.source.Stop();
            Destroy(music.source);
        }
    }

    public void StopMusicByPath(string path)
    {
        foreach (KeyValuePair<string, Music> item in new List<KeyValuePair<string, Music>>(m_musics))
        {
            if (item.Value.path == path)
            {
                StopMusicByGUID(item.Key);
            }
        }
    }

    public void PlayBgMusic(string path, bool loop)
    {
        AudioClip clip = LoadClip(path);
        if (clip == null)
        {
            return;
        }
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        UpdateBgVolume();
        m_bgSource.Play();
        Debug.Log("AudioManager: background music " + path);
    }

    public void StopBgMusic()
    {
        m_bgSource.Stop();
    }

    void UpdateBgVolume()
    {
        // For example, a background volume of 0.5 under a master of 0.6 plays at 0.3.
        m_bgSource.volume = m_bgMusicVolume * m_volume;
    }

    /// <summary>
    /// Music that has played to its end is dropped.
    /// </summary>
    void Update()
    {
        // Iterates over a copy since stopping removes entries. Looping music keeps playing and
        // stays tracked; any source that reports it is not playing is stopped and destroyed.
        foreach (KeyValuePair<string, Music> item in new List<KeyValuePair<string, Music>>(m_musics))
        {
            if (!item.Value.source.isPlaying)
            {
                StopMusicByGUID(item.Key);
            }
        }
    }
}

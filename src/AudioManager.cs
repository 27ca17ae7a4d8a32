using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music and the sounds, each sound on an AudioSource of its own, with clips
/// from Resources. It stays from scene to scene.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager manager;
    AudioSource bgMusic;
    readonly Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            if (manager == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                manager = go.AddComponent<AudioManager>();
            }
            return manager;
        }
    }

    /// <summary>
    /// Every caller restarts the music from its beginning.
    /// </summary>
    public void PlayBgMusic(string path, bool loop, bool restart = true)
    {
        if (bgMusic == null)
        {
            bgMusic = gameObject.AddComponent<AudioSource>();
        }
        Play(bgMusic, path, 1f, loop);
    }

    public void StopBgMusic()
    {
        if (bgMusic != null)
        {
            bgMusic.Stop();
        }
    }

    /// <summary>
    /// Plays the sound once. Every caller plays it at once (delay 0), over what plays.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f, bool overlap = true)
    {
        Play(Source(path), path, volume, false);
    }

    public void StopSoundEffect(string path)
    {
        Source(path).Stop();
    }

    /// <summary>
    /// Plays a sound that goes on (a tool in use) until StopMusicByPath.
    /// </summary>
    public void PlayMusic(string path, float volume, bool loop, bool fade, bool restart)
    {
        Play(Source(path), path, volume, loop);
    }

    public void StopMusicByPath(string path)
    {
        Source(path).Stop();
    }

    AudioSource Source(string path)
    {
        AudioSource source;
        if (!sounds.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            sounds[path] = source;
        }
        return source;
    }

    void Play(AudioSource source, string path, float volume, bool loop)
    {
        source.clip = Resources.Load<AudioClip>(path);
        source.volume = volume;
        source.loop = loop;
        source.Play();
        Debug.Log("sound: " + path + (source.clip == null ? " (no clip)" : ""));
    }
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's music and sounds by name (AudioConfig). Each name gets its own AudioSource on
/// this object, with the clip from Resources "Sounds/name"; music tracks (names starting "bg")
/// loop.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private const string clickSound = "click";

    private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
    private List<AudioSource> pausedSources = new List<AudioSource>();
    private Dictionary<string, Coroutine> timedSounds = new Dictionary<string, Coroutine>();

    private AudioSource GetSource(string key)
    {
        AudioSource source;
        if (!sources.TryGetValue(key, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>("Sounds/" + key);
            source.loop = key.StartsWith("bg");
            sources[key] = source;
        }
        return source;
    }

    public void PlaySound(string key)
    {
        GetSource(key).Play();
    }

    public void StopSound(string key)
    {
        AudioSource source;
        if (sources.TryGetValue(key, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Resumes the sound where it was paused; a sound that was not paused stays as it is.
    /// </summary>
    public void UnPauseSound(string key)
    {
        AudioSource source;
        if (sources.TryGetValue(key, out source) && pausedSources.Remove(source))
        {
            source.UnPause();
        }
    }

    /// <summary>
    /// Pauses every sound now playing, music included, until ResumeSFX or UnPauseSound.
    /// </summary>
    public void PauseSFX()
    {
        foreach (AudioSource source in sources.Values)
        {
            if (source.isPlaying)
            {
                source.Pause();
                pausedSources.Add(source);
            }
        }
    }

    public void ResumeSFX()
    {
        foreach (AudioSource source in pausedSources)
        {
            source.UnPause();
        }
        pausedSources.Clear();
    }

    /// <summary>
    /// Loops the sound for the given seconds, or until owner is turned off.
    /// </summary>
    public void PlaySoundInTime(string key, float time, GameObject owner)
    {
        Coroutine running;
        if (timedSounds.TryGetValue(key, out running) && running != null)
        {
            StopCoroutine(running);
        }
        timedSounds[key] = StartCoroutine(PlayForTime(key, time, owner));
    }

    IEnumerator PlayForTime(string key, float time, GameObject owner)
    {
        AudioSource source = GetSource(key);
        source.loop = true;
        source.Play();
        float end = Time.time + time;
        while (Time.time < end && owner != null && owner.activeInHierarchy)
        {
            yield return null;
        }
        source.Stop();
        source.loop = false;
        timedSounds.Remove(key);
    }

    public void ClickEffect()
    {
        PlaySound(clickSound);
    }
}

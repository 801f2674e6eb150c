/*
 * Plays sound sets through one AudioSource per SoundSamples, added to the audio object at first
 * use and reused after. Awake publishes the instance that other code reaches through Instance.
 * Fadeout records a volume loss per second, and Update applies it each frame until the volume
 * reaches zero and the source stops. Restarting a sound with PlaySound cancels its fade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseAudioSystem : MonoBehaviour
{
    [Serializable]
    public class SoundSamples
    {
        public AudioClip[] clips;
        public float volume = 1f;
    }

    public static BaseAudioSystem Instance;

    /// <summary>
    /// Keyed by the set object, so two sets with equal clips still get separate sources.
    /// </summary>
    private Dictionary<SoundSamples, AudioSource> sources = new Dictionary<SoundSamples, AudioSource>();
    //volume lost per second by the sounds that fade out
    private Dictionary<AudioSource, float> fadeSpeeds = new Dictionary<AudioSource, float>();

    void Awake()
    {
        Instance = this;
    }

    //plays one clip of the set, unless the sound is playing already and is not to restart; delay in samples at 44.1 kHz
    public void PlaySound(SoundSamples sound, bool loop, bool restart, uint delay)
    {
        AudioSource source;
        if (!this.sources.TryGetValue(sound, out source))
        {
            source = this.gameObject.AddComponent<AudioSource>();
            this.sources[sound] = source;
        }
        // Returns with clip, loop and any fade left as they are.
        if (source.isPlaying && !restart)
        {
            return;
        }
        this.fadeSpeeds.Remove(source);
        // The integer Range leaves out its maximum, so the index runs from 0 to Length - 1.
        source.clip = sound.clips[UnityEngine.Random.Range(0, sound.clips.Length)];
        source.volume = sound.volume;
        source.loop = loop;
        source.Play(delay);
    }

    public void Fadeout(SoundSamples sound, float time)
    {
        AudioSource source;
        if (this.sources.TryGetValue(sound, out source) && source.isPlaying && !this.fadeSpeeds.ContainsKey(source))
        {
            // For example volume 1 over 0.5 seconds gives 2 per second, silent after about 25
            // frames of 0.02; a call during a fade is ignored.
            this.fadeSpeeds[source] = source.volume / time;
        }
    }

    void Update()
    {
        // Iterates a copy of the keys, since removing from the dictionary while enumerating it
        // would throw.
        foreach (AudioSource source in new List<AudioSource>(this.fadeSpeeds.Keys))
        {
            source.volume -= this.fadeSpeeds[source] * Time.deltaTime;
            if (source.volume <= 0)
            {
                source.Stop();
                this.fadeSpeeds.Remove(source);
            }
        }
    }
}

/*
 * Wraps an AudioSource on its own new GameObject built by Create. Most methods return the same
 * object so calls can be chained. Set only configures the source, and Play(clip, ...) configures
 * it, sets top priority and then plays.
 */
using UnityEngine;

public class AudioObject : MonoBehaviour {

    public AudioSource source = null;

    public static AudioObject Create()
    {
        GameObject newAudio = new GameObject("AudioObject");

        AudioObject audioObject = newAudio.AddComponent<AudioObject>();
        audioObject.source = newAudio.AddComponent<AudioSource>();

        return audioObject;
    }

    public bool IsPlaying
    {
        get
        {
            return source.isPlaying;
        }
    }

    public float pitch
    {
        set
        {
            // Out-of-range pitch is clamped, so setting 4 stores 3 and setting 0.2 stores 0.5.
            source.pitch = Mathf.Clamp(value, .5f, 3f);
        }
        get
        {
            return source.pitch;
        }
    }

    public float volume
    {
        set
        {
            source.volume = value;
        }
        get
        {
            return source.volume;
        }
    }

    public AudioObject Play()
    {
        // A looping source that is already playing is left running, while a non-looping source is
        // started again on every call.
        if ((!source.isPlaying && source.loop) || (!source.loop))
            source.Play();

        return this;
    }

    public AudioObject SetPriority(int priority)
    {
        // In Unity, 0 is the highest priority and 255 the lowest, so 300 becomes 255.
        source.priority = Mathf.Clamp(priority, 0, 255);
        return this;
    }

    public AudioObject Play(AudioClip clip, bool loop, float volume, float pitch, bool OnAwake)
    {
        Set(clip, loop, volume, pitch, OnAwake);
        // Unity treats priority 0 as most important, which lowers the chance this sound is cut
        // when voices run short.
        source.priority = 0;
        Play();
        return this;
    }

    public AudioObject Set(AudioClip clip, bool loop, float volume, float pitch, bool OnAwake)
    {
        source.clip = clip;
        source.loop = loop;

        this.volume = volume;

        // This writes to the source directly, so the pitch property's 0.5 to 3 clamp does not
        // apply here.
        source.pitch = pitch;
        source.playOnAwake = OnAwake;

        return this;
    }

    public AudioObject Stop()
    {
        source.Stop();
        return this;
    }
}

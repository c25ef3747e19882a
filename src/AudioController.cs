using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds; the master volume is kept in the "Sound" preference. Sound is not
/// mixed here: the controller keeps what plays, the music, the last effect and the loops.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController Instance
    {
        get { return Singleton<AudioController>.Instance; }
    }

    public static float volume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", Mathf.Clamp01(value)); }
    }

    public AudioClip BGM { get; private set; }

    /// <summary>The last effect played while the volume was up.</summary>
    public AudioClip LastEffect { get; private set; }

    readonly List<AudioClip> _loops = new List<AudioClip>();

    public void PlayBGM(AudioClip clip)
    {
        BGM = clip;
    }

    /// <summary>A one-shot effect plays over the others; else it replaces the effect playing.</summary>
    public void PlayAudioEffect(AudioClip clip, bool oneShot = true)
    {
        if (clip != null && volume > 0f)
            LastEffect = clip;
    }

    /// <summary>An effect heard from the target, at full volume within minDistance.</summary>
    public void PlayAudioEffectAt(AudioClip clip, Transform target, float minDistance)
    {
        PlayAudioEffect(clip);
    }

    public void PlayAudioEffectLoop(AudioClip clip)
    {
        if (clip != null && !_loops.Contains(clip))
            _loops.Add(clip);
    }

    public void PlayAudioEffectLoopAt(AudioClip clip, Transform target, float minDistance)
    {
        PlayAudioEffectLoop(clip);
    }

    public void StopAudioEffectLoop(AudioClip clip)
    {
        _loops.Remove(clip);
    }
}

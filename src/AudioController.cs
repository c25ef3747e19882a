using UnityEngine;

/// <summary>
/// Plays the game's sounds; the master volume is kept in the "Sound" preference.
/// </summary>
public class AudioController : MonoBehaviour
{
    public static float volume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", Mathf.Clamp01(value)); }
    }
}

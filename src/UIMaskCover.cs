/*
 * Scene-persistent singleton holding a cover GameObject that the static methods show and hide. The
 * first instance survives scene loads; duplicates destroy their own GameObject.
 */
using UnityEngine;

public class UIMaskCover : MonoBehaviour
{
    public GameObject MaskCover;
    public static UIMaskCover mInstance;

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        // Runs for duplicates as well, hiding the duplicate's own cover before its destruction
        // takes effect.
        MaskCover.SetActive(false);
    }

    /// <summary>
    /// Throws if no instance has run Awake yet, since mInstance is then null.
    /// </summary>
    public static void SetUICoverTrue()
    {
        mInstance.MaskCover.SetActive(true);
    }

    public static void SetUICoverFalse()
    {
        mInstance.MaskCover.SetActive(false);
    }
}

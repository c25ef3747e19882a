using UnityEngine;

/// <summary>
/// The level's tip panels.
/// </summary>
public class UITipsManager : MonoBehaviour
{
    public static UITipsManager Instance { get; private set; }

    public CentralTips WaveTips;

    void Awake()
    {
        Instance = this;
    }
}

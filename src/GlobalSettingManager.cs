/*
 * Holds values carried between scenes as public fields on one persistent component: PVP data, menu
 * return and entry codes, trial flags, store toggles and a pending loading check. The Instance
 * getter searches the scene on first use and caches the result in a static field. If none exists,
 * it logs an error and returns null, and it searches again on the next call. Awake keeps the
 * object across scene loads.
 */
using UnityEngine;
using System;

public class GlobalSettingManager : MonoBehaviour {
    public static GlobalSettingManager Instance {
        get {
            if(instance == null) {
                // The scene search runs only while the cache is null.
                instance = (GlobalSettingManager) FindObjectOfType(typeof(GlobalSettingManager));

                if(instance == null) {
                    DEBUG.LogError("An instance of " + typeof(GlobalSettingManager) +
                       " is needed in the scene, but there is none.");
                }
            }
            
            return instance;
        }
    }

	public void Awake() {
		// Passing the component keeps its whole GameObject across loads.
		DontDestroyOnLoad(this);
	}

	public void Start () {
	}

    protected static GlobalSettingManager instance;

    /// <summary>
    /// After loading reaches 100, LoadingSceneManager calls this each frame, and a non-null
    /// delegate holds the loading screen until it returns true; it is then set to null.
    /// </summary>
    public Func<bool>                   additional;

    public PVPRank                      PvpRank;
    public PVPPlayer                    PvpPlayer;
    public JidiServerData               JidiAgainst;
    public bool                         popupLoaded;

    public string                       storeLoadSceneName = string.Empty;

    /// <summary>
    /// Only the first name in each declaration group starts at -1; the rest start at 0.
    /// </summary>
    public int                          returnFromGaming = -1,
                                        gameMode_Story,
                                        gameMode_Infinity;

    public int                          uiEntry = -1,
                                        UI_Default,
                                        UI_BackToMain,
                                        UI_NextLevel,
                                        UI_PlayAgain,
                                        UI_RemindUpgrade;
    #region GOS

    public bool                         GOS_IsTrial;
    public bool                         GOS_IsOnTrial;
    #endregion

    #region Store
    public bool                         StoreToggles_Primary,
			                            StoreToggles_Secondary,
                                        StoreToggles_Armor,
                                        StoreToggles_Ally,
                                        StoreToggles_Item;

    public GameObject                   UIModel_RecommendGun;
    public bool Guide;

    #endregion

}

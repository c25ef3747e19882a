/*
 * Picks a level ID, looks up its settings in Awake and starts loading that level's scene
 * additively.
 */
using UnityEngine;

public class LoadLevelScene : MonoBehaviour {
    [SerializeField]
    private string levelId;

    public string LevelId {
        get {
            // If the prefs value is empty and the field is set, the field wins; otherwise the
            // prefs value, even empty, is returned and written into the field.
            string key = PlayerPrefs.GetString("Level");
            if (string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(levelId)) {
                key = levelId;
            } else {
                this.levelId = key;
            }
            return key;
        }
    }

    public LevelSettings LevelSettings {
        get; private set;
    }

    void Awake() {
        this.LevelSettings = LevelSettingsManager.Construct().Get(this.LevelId);
        Application.LoadLevelAdditiveAsync(this.LevelSettings.LevelScene);
    }
}

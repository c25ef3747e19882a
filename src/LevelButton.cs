/*
 * On click, stores the level's id under the "Level" preference and loads that level's scene. The
 * level is looked up by levelId, which falls back to the GameObject name when empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelButton : MonoBehaviour, IPointerClickHandler{
	public string levelId;
	// Use this for initialization
	void Start () {
		if(string.IsNullOrEmpty(levelId)) {
			levelId = name;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) 
	{ 
		LevelSettings level = LevelSettingsManager.Construct().Get(levelId);
		PlayerPrefs.SetString("Level", level.ID.Value);
		Application.LoadLevel(level.LevelScene); 
	} 
}

/*
 * Click handler that loads the UI through LoadManager.loadUI.
 */
using UnityEngine;
using belranex.Actions;

public class MenuButton : MonoBehaviour{
	public void OnPointerClick() { LoadManager.loadUI(); }
}

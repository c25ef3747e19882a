/*
 * A view page whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class CutSceneViewPage : BaseViewPage {
	void Start () {
	}
	
	void Update () {
	}
}

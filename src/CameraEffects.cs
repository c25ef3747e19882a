/*
 * Turns an effects camera and its effect components on or off, and sets the camera's depth to that
 * of the call most recently shown. Calls register through the static Add and Remove, which need
 * Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraEffects : MonoBehaviour {
	const float disable = -100;
	public MonoBehaviour[] effects;
	static CameraEffects instance;
	Camera mCamera;
	List<CameraEffectsCall> calls;
	int index;

	void Awake (){
		instance = this;
		mCamera = GetComponent<Camera> ();
		calls = new List<CameraEffectsCall> ();
	}
	
	void Start () {
		doRender (disable);
	}

	void doRender (float depth){
		// Nothing changes when there are no effects or the depth is unchanged. A depth at or below
		// -100 turns off the camera and every effect. Example: calls at depth 5 and 8 give 8,
		// removing the 8 goes back to 5, and removing both turns everything off.
		if (effects.Length>0 && mCamera.depth != depth){		
			mCamera.enabled = (mCamera.depth = depth) > disable;
			foreach (MonoBehaviour mono in effects) {
				mono.enabled = mCamera.enabled;
			}
		}
	}

	public void add (CameraEffectsCall call){
		if (!calls.Contains (call)) {
			calls.Add (call);
			doRender (calls.Count <= 0 ? disable : call.depth);
		}
	}

	public void remove (CameraEffectsCall call){
		if (calls.Contains (call)) {
			index = calls.IndexOf (call);
			calls.Remove (call);
			doRender (calls.Count <= 0 ? disable : calls[calls.Count-1].depth);
		}
	}
	
	public static void Add(CameraEffectsCall call){
		instance.add (call);
	}
	
	public static void Remove(CameraEffectsCall call){
		instance.remove (call);
	}
}

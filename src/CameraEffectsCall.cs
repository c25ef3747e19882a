/*
 * Adds this component to CameraEffects while a UI page with the same name as its GameObject is
 * shown, and removes it when that page hides or the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraEffectsCall : MonoBehaviour {
	public float depth;
	void OnEnable (){
		BaseViewPage.OnUIStateChanged += OnStateChange;
	}
	
	void OnDisable (){
		CameraEffects.Remove (this);
		BaseViewPage.OnUIStateChanged -= OnStateChange;
	}

	void OnStateChange (bool isShow, BaseViewPage view){
        if (name.Equals(view.name))
        {
            if (isShow)
            {
                CameraEffects.Add(this);
            }
            else
            {
                CameraEffects.Remove(this);
            }
        }
	}
}

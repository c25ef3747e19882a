/*
 * Starts a scene change through a "Loading" scene: the target name and optional callback go into
 * GlobalSettingManager, and "Popup" is loaded additively only the first time.
 */
using UnityEngine;
using System;

namespace belranex.Actions
{
	public class LoadBase  : MonoBehaviour
	{
		public string storeLoadSceneName;


		protected void Load (string name, Func<bool> additional = null)
		{


			GlobalSettingManager.Instance.additional = additional;
			storeLoadSceneName = name;
			GlobalSettingManager.Instance.storeLoadSceneName = name;
			
			Application.LoadLevelAsync ("Loading");
			
			if (!GlobalSettingManager.Instance.popupLoaded) {
				Application.LoadLevelAdditiveAsync ("Popup");
				GlobalSettingManager.Instance.popupLoaded = true;
			}
			
		}
	}
}

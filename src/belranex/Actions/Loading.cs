/*
 * Shows a loading screen while the scene named loadSceneName loads additively in the background
 * with activation held back. Each frame the shown percentage moves one step toward the real
 * progress and a progress object rotates; at 100 the scene may activate.
 */
using UnityEngine;
using System.Linq;
using System;

namespace belranex.Actions
{
	/// <summary>
	/// 只显示过程的加载
	/// </summary>
	public class Loading : MonoBehaviour
	{
		
		public string loadSceneName;
		public GameObject progress;
		
		public bool RealTime;
		
		public Vector3 speed;
		public Vector3 original;
		public Vector3 target;
		
		private Quaternion from,to;
		
		private AsyncOperation op;
		
		private int displayProgress,toProgress;

		/// <summary>
		/// 通常用于弹出广告界面
		/// </summary>
		public static Func<bool> Additional;
		
		public void Awake ()
		{
		}
		
		public void Start ()
		{
			
			from = Quaternion.Euler (original);
			to = Quaternion.Euler (target);
			
			
			progress.transform.localEulerAngles = original;
			
			displayProgress = toProgress = 0;

			op = Application.LoadLevelAdditiveAsync (loadSceneName);
			op.allowSceneActivation = false;

		}
		
		public void Update ()
		{
			// Unity holds progress at 0.9 while activation is disallowed, so 0.9 and above count
			// as 100; e.g. 0.45 gives 45, which is reached one percent per frame.
			toProgress = op.progress < 0.9f ? (int)(op.progress * 100) : 100;

			if (displayProgress < toProgress) {
				++displayProgress;
			}

			if (RealTime) {		
				progress.transform.localRotation = Quaternion.Slerp (from, to, displayProgress / 100.0f);
			} else {
				progress.transform.Rotate (speed * Time.deltaTime, Space.World);
			}
			
			if (displayProgress == 100) {				
				op.allowSceneActivation = true;
			}
			
			if (displayProgress == 100 && Additional != null && Additional()) {
			}
		}

	}

}

/*
 * Keeps one loader alive across scene changes and exposes it through the static instance. Start
 * loads the "UI" scene, and loadGame loads the scene name stored in GlobalSettingManager.
 */
using UnityEngine;
namespace belranex.Actions{
	public class LoadManager : LoadBase {

		static string gameScene;

		private int gameChapter;
		private int gameLevel;
		private int gameBranch;
		
		public static LoadManager instance;
		public void Awake(){
			DontDestroyOnLoad(this);
			instance = this;
		}

		public void Start(){
			doLoadUI ();

		}


		/// <summary>
		/// Static calls do nothing until some instance has run Awake.
		/// </summary>
		public static void loadGame(){
			gameScene = GlobalSettingManager.Instance.storeLoadSceneName;
			if(instance !=null)
				instance.Load(gameScene, GlobalSettingManager.Instance.additional);
		}

		public static void loadUI(){
			DEBUG.Log("Load UI");
			if(instance !=null)
				instance.doLoadUI ();
		}

		private void doLoadUI(){
			DEBUG.Log("Load UI");
			// The readiness check passed to Load becomes true only once UIPrefabPoolManager exists
			// and reports LoadEnd.
			Load("UI", () => {
				bool _result = false;
				if(UIPrefabPoolManager.Instance != null) {
					if(UIPrefabPoolManager.Instance.LoadEnd)
						_result = true;
				}
				return _result;
				
			});
		}
	}

}

/*
 * Runs a loading screen that survives the load it starts, shows one random progress model and one
 * random tip page, and loads the scene named in GlobalSettingManager without activating it. Update
 * moves a displayed percentage one step per frame toward the real progress. It turns the model by
 * slerp with that percentage or at a fixed speed. At 100 it allows activation and, once the shared
 * additional check passes or is absent, disables itself and destroys its object after a short
 * timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadingSceneManager : MonoBehaviour {
    public UILabel          Tips;
    public Func<bool>       Additional;

    public GameObject       Progress;
    public List<GameObject> Guns, Pages;

    protected Vector3       Speed = new Vector3(0, -180, 0);
    protected Vector3       Original = new Vector3(-90, -180, 0);
    protected Vector3       Target = new Vector3(-90, 0, 0);

    protected bool          RealTime;

    AsyncOperation _op;
    bool _canExit;

    Quaternion _from, _to;
    int _displayProgress, _toProgress;
    GameObject _progress;

    void Awake() {
        DontDestroyOnLoad(gameObject);
        Progress.SetActive(false);
        Guns.ForEach(gun => { gun.SetActive(false); });
       
        // Falls back to Progress when GetRandomItem returns null.
        _progress = Guns.GetRandomItem() ?? Progress;
        _progress.SetActive(true);

        int p = Pages.Count;
        // Exactly one page stays active: with 3 pages and random 1, --p gives indexes 2, 1, 0, and
        // each is compared after the decrement, so only page 1 is shown.
        int random = UnityEngine.Random.Range(0, p);
        while (p > 0) {
            Pages[--p].SetActive(p == random);
        }

        Resources.UnloadUnusedAssets();
    }

    void Start() {
        _canExit = false;

        Additional          = GlobalSettingManager.Instance.additional;
        Tips.text           = GameManager.RandomTips();

        _from = Quaternion.Euler(Original);
        _to = Quaternion.Euler(Target);

        _progress.transform.localEulerAngles = Original;
        _displayProgress = _toProgress = 0;

        _op = Application.LoadLevelAsync(GlobalSettingManager.Instance.storeLoadSceneName);
        _op.allowSceneActivation = false;
    }

    void Update() {
        // Unity's async progress stops at 0.9 while activation is held back, so 0.9 or more counts
        // as 100; 0.45 gives 45.
        _toProgress = _op.progress >= 0.9f ? 100 : (int)(_op.progress * 100);
        if (_displayProgress < _toProgress) {
            // One step per frame, so the display takes at least 100 frames even when loading is
            // instant.
            _displayProgress++;
        }

        if (RealTime) {
            _progress.transform.localRotation = Quaternion.Slerp(_from, _to, _displayProgress / 100f);
        }
        else {
            _progress.transform.Rotate(Speed * Time.deltaTime);
        }

        if (_displayProgress == 100) {
            _op.allowSceneActivation = true;

            if (Additional == null) {
                _canExit = true;
            }
            else if(Additional()){
                // Cleared in both places so the check does not run again on a later loading
                // screen.
                Additional = null;
                GlobalSettingManager.Instance.additional = null;
                _canExit = true;
            }
        }

        if (_canExit && _displayProgress == 100) {
            // Update stops, so the timer is only started once.
            _canExit = false;
            enabled = false;
            PersistentCoroutine.Timer(.2f, () => {
                Destroy(gameObject);
            }).Start();
        }
    }
}

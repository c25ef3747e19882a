/*
 * Keeps one persistent instance holding the reward clip and plays it through AudioController after
 * a 0.1-second timer, silently doing nothing when no instance exists.
 */
using UnityEngine;

public class Audios : MonoBehaviour {
    public static Audios Instance {
        get;
        private set;
    }

    public AudioClip reward;
    void Awake() {
        // A later copy removes only this component, so the first registered instance keeps serving
        // calls.
        if (Instance) {
            Destroy(this);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public static void PlayRewardSound() {
        if (Instance) {
            PersistentCoroutine.Timer(0.1f, () => {
                AudioController.Instance.PlayAudioEffect(Instance.reward, false);
            }).Start();
        }

    }
}

/*
 * Turns a released touch into model navigation. A horizontal drag past the threshold, scaled to UI
 * pixels, goes to the next model when leftward and the previous one when rightward, unless the
 * model is still animating.
 */
using UnityEngine;

public class ModelUISwipe : MonoBehaviour {
    public ModelController Model;

    public float SwipeThreadHold = 50f;

    private float pixelSizeAdjustment = 1f;

    private void Awake() {
        if (Application.isPlaying) {
            pixelSizeAdjustment = UIRoot.GetPixelSizeAdjustment(gameObject);
        }
    }

    private void OnPress(bool isDown) {
        if (!isDown && UICamera.currentTouch != null) {
            ProcessSwipe();
        }
    }

    private void ProcessSwipe() {
        Vector2 totalDelta = UICamera.currentTouch.totalDelta;
        // With a threshold of 50 and an adjustment of 2, a 30-pixel drag counts as 60 and
        // triggers.
        totalDelta *= pixelSizeAdjustment;
        if (totalDelta.x < -SwipeThreadHold) {
            if (!Model.IsModelAnimating()) {
                UIModelState.Instance.Next();
            }
            return;
        } else if (totalDelta.x > SwipeThreadHold) {
            if (!Model.IsModelAnimating()) {
                UIModelState.Instance.Previous();
            }
            return;
        }
    }
}

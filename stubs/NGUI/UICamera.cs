// Stand-in for NGUI: UICamera, the camera that sends touches to the UI. Input is not read: whoever touches
// sets currentTouch and sends the messages (OnPress, OnClick) to the touched object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        /// <summary>How far the touch has moved since it went down.</summary>
        public Vector2 totalDelta;
    }

    /// <summary>The enabled UI cameras.</summary>
    public static readonly BetterList<UICamera> list = new BetterList<UICamera>();

    /// <summary>The touch whose messages are being sent.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>The object under the touch.</summary>
    public static GameObject hoveredObject;

    static UICamera()
    {
        Engine.s_resetters.Add(() =>
        {
            currentTouch = null;
            hoveredObject = null;
        });
    }

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }
}

/*
 * Positions a click target over a given UI object and copies that object's box collider size, so
 * the guide button covers the same clickable area. Background clicks flash an animation object for
 * two seconds.
 */
using UnityEngine;

public class GuideUIButton : MonoBehaviour {
    public BoxCollider Collider;
    public GameObject BgAni;

    public void SetTargetPosition(GameObject target)
    {
        var pos = target.transform.position;
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        var targetCollider = target.GetComponent<BoxCollider>();
        if (targetCollider != null)
        {
            transform.localPosition += new Vector3(targetCollider.center.x, targetCollider.center.y, 0);
            Collider.size = targetCollider.size;
        }
    }
    public void OnBgClick()
    {
        // Cancelling first means repeated clicks restart the 2-second timer instead of hiding the
        // animation early.
        CancelInvoke("EndBgAni");
        BgAni.SetActive(true);
        Invoke("EndBgAni", 2f);
    }
    void EndBgAni()
    {
        BgAni.SetActive(false);
    }
}

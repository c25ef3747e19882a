/*
 * Moves onto a target's x and y and shows a background animation that hides itself after two
 * seconds.
 */
using UnityEngine;

public class GuideGamingButton : MonoBehaviour
{
    public GameObject BgAni;

    // Update is called once per frame
    public void Update()
    {
        
    }

    public void SetTargetPosition(GameObject target)
    {
        var tarPos = target.transform.position;
        transform.position = new Vector3(tarPos.x, tarPos.y, transform.position.z);
    }

    public void OnBgClick()
    {
        // Cancelling first restarts the timer, so repeated clicks hide BgAni two seconds after the
        // last one.
        CancelInvoke("EndBgAni");
        BgAni.SetActive(true);
        Invoke("EndBgAni", 2f);
    }

    private void EndBgAni()
    {
        BgAni.SetActive(false);
    }
}

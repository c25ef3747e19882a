/*
 * Shows exactly one of four arrow objects, chosen each frame from the quadrant of the button's
 * local position, and moves the button onto a target's world x and y while keeping its own depth.
 */
using UnityEngine;

public class GuideButtonBase : MonoBehaviour
{
    public GameObject Arrow1;
    public GameObject Arrow2;
    public GameObject Arrow3;
    public GameObject Arrow4;

    // Update is called once per frame
    public void Update()
    {
        // The x and y comparisons are strict, so a position on an axis falls through to the final
        // branch.
        if (transform.localPosition.x > 0 && transform.localPosition.y > 0)
        {
            Arrow1.SetActive(false);
            Arrow2.SetActive(false);
            Arrow3.SetActive(false);
            Arrow4.SetActive(true);
        }
        else if (transform.localPosition.x > 0 && transform.localPosition.y < 0)
        {
            Arrow1.SetActive(true);
            Arrow2.SetActive(false);
            Arrow3.SetActive(false);
            Arrow4.SetActive(false);
        }
        else if (transform.localPosition.x < 0 && transform.localPosition.y > 0)
        {
            Arrow1.SetActive(false);
            Arrow2.SetActive(false);
            Arrow3.SetActive(true);
            Arrow4.SetActive(false);
        }
        else
        {
            Arrow1.SetActive(false);
            Arrow2.SetActive(true);
            Arrow3.SetActive(false);
            Arrow4.SetActive(false);
        }
    }

    public virtual void SetTargetPosition(GameObject target)
    {
        var tarPos = target.transform.position;
        // The button keeps its own z, so only its x and y follow the target.
        transform.position = new Vector3(tarPos.x, tarPos.y, transform.position.z);
    }
}

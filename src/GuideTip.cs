/*
 * Puts one tip into two labels and, each frame, shows Right when the guide button is inactive or
 * left of centre, otherwise Left.
 */
using UnityEngine;

public class GuideTip : MonoBehaviour
{
    public GameObject GuideButton;
    public GameObject Left;
    public GameObject Right;
    public UILabel Text1;
    public UILabel Text2;

    void Update()
    {
        if (GuideButton.activeSelf)
        {
            // At x exactly 0 the tip counts as right of centre, so Left is shown.
            if (GuideButton.transform.localPosition.x < 0)
            {
                Right.SetActive(true);
                Left.SetActive(false);
            }
            else
            {
                Right.SetActive(false);
                Left.SetActive(true);
            }
        }
        else
        {
            Right.SetActive(true);
            Left.SetActive(false);
        }
    }

    public void SetValue(string tip)
    {
        // A null tip hides the whole tip object.
        if (tip == null)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
            Text1.text = tip;
            Text2.text = tip;
        }
    }
}

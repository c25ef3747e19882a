using UnityEngine;

/// <summary>
/// The badge of one sprite of the warehouse carousel.
/// </summary>
public class SliderItem : MonoBehaviour
{
    public GameObject Reddot;
    public UILabel ReddotLabel;
}

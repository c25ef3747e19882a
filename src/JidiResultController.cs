using UnityEngine;

/// <summary>
/// The result of a base battle: the victory or the defeat panel.
/// </summary>
public class JidiResultController : MonoBehaviour
{
    public GameObject Victory;

    public GameObject Lose;

    public void DoPVPResult(bool victory)
    {
        Victory.SetActive(victory);
        Lose.SetActive(!victory);
    }
}

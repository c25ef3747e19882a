using UnityEngine;

/// <summary>
/// A star of the result page, shown for a done mission.
/// </summary>
public class StarResultController : MonoBehaviour
{
}

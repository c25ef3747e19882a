using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission line of the result page: its description, and a mark when it is done.
/// </summary>
public class MissionResultController : MonoBehaviour
{
    public Text Description;

    public GameObject Done;

    public void SetMissionInfo(Mission mission)
    {
        Description.text = mission.Description;
        Done.SetActive(mission.IsDone());
    }
}

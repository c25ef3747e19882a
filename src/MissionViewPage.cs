using System.Linq;
using UnityEngine;

/// <summary>
/// The daily and main missions, one group at a time: a row a mission, those whose reward waits
/// first and the received ones last; of the main missions only the current stages show.
/// </summary>
public class MissionViewPage : BasePrimaryViewPage
{
    public UIGrid MissionList;
    /// <summary>A row: a MissionItem.</summary>
    public GameObject MissionItemPrefab;

    MissionController.MissionGroup _group = MissionController.MissionGroup.Daily;

    public override void OnShow()
    {
        base.OnShow();
        Refresh();
    }

    /// <summary>
    /// The tabs: 0 shows the daily missions, 1 the main ones.
    /// </summary>
    public void OnTabClick(int group)
    {
        _group = (MissionController.MissionGroup)group;
        Refresh();
    }

    public void Refresh()
    {
        while (MissionList.transform.childCount > 0)
        {
            DestroyImmediate(MissionList.transform.GetChild(0).gameObject);
        }
        var missions = _group == MissionController.MissionGroup.Daily
            ? MissionController.Instance.DailyMissionMap.Values.Cast<BaseMission>()
            : MissionController.Instance.MainMissionMap.Values.Where(mission => mission.IsUnlock()).Cast<BaseMission>();
        int index = 0;
        foreach (var mission in missions.OrderBy(mission => mission.CurrentComplete == -1 ? 2 : mission.IsComplete() ? 0 : 1))
        {
            var go = NGUITools.AddChild(MissionList.gameObject, MissionItemPrefab);
            // The guide finds the first row by this name.
            go.name = "mission" + index++;
            go.GetComponent<MissionItem>().SetValue(mission, _group);
        }
        MissionList.Reposition();
    }
}

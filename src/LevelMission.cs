/*
 * A serializable per-match mission record with a target and a running count, whose text is the
 * localized mission-type string formatted with Target.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelMission
{
    public MissionCategory Category;
    public MissionType Type;
    public string ID; // 枪械任务时为“枪名” 
    public float Target;
    private float _current;

    public string Description
    {
        get{
            return Localization.Format("map-lbl-mission-" + Type, Target);
        }
    }
    public float Current
    {
        get { return _current; }
        set{ _current = value; }
    }
    public float Progress
    {
        // A plain ratio: 15 of 20 gives 0.75, with no Original to measure from.
        get { return Current / Target; }
    }
}

/// <summary>
/// The state of a mission. The values are saved, so they must not change.
/// </summary>
public enum MissionState
{
    NotStarted = 0,
    Outdated = 1,
    Idle = 2,
    Progress = 3,
    Complete = 4,
    Reward = 5
}

/// <summary>
/// A level of the old map screen: where it sits in its chapter, its reward, missions and gun.
/// </summary>
public class GameMapModel
{
    public int UnLockIndex { get; set; }
    public int Branch { get; set; }
    public int Reward { get; set; }
    public string RecommendGunPName { get; set; }
    public string LocalizedMission1Description { get; set; }
    public string LocalizedMission2Description { get; set; }
}

using UnityEngine;

/// <summary>
/// An ally's data: its model, whose setting is its AI setting, and the control points that a
/// reinforcement moves through.
/// </summary>
public class AllyComponent : AiComponet
{
    AllyModel _allyModel;

    public string[] AttackPoints { get; set; }

    public AllyModel AllyModel
    {
        get { return _allyModel; }
        set
        {
            _allyModel = value;
            AISetting = value.Setting;
        }
    }

    /// <summary>
    /// The control point of the given index; past the last one, the last.
    /// </summary>
    public GameObject GetAttackPoint(int index)
    {
        return LevelManager.Instance.GetEnemyControlPoint(AttackPoints[Mathf.Min(index, AttackPoints.Length - 1)]);
    }
}

using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The level's allies: the equipped ones take their points at the player's first position, and
/// IsInited turns true once they are in place; a reinforcement joins through the control points
/// of its event.
/// </summary>
public class AllyManager : MonoBehaviour
{
    public static AllyManager Instance { get; private set; }

    public readonly List<AgentAlly> Allies = new List<AgentAlly>();

    public readonly List<string> ReinforcementPoints = new List<string>();

    public bool IsInited { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        var allies = ItemsDataBase.Instance.GetEquipedAllies();
        for (int i = 0; i < allies.Length; i++)
        {
            if (allies[i] != null)
            {
                SpawnAlly(allies[i], LevelManager.Instance.GetAlliesControlPoint(i).transform).AllyIndex = i;
            }
        }
        IsInited = true;
    }

    AgentAlly SpawnAlly(AllyModel model, Transform point)
    {
        var prefab = ResourceManager.Load<Transform>(model.Setting.PrefabPath);
        var ally = PoolManager.Pools[GlobalKeys.POOL_WILL_DESTROY].Spawn(prefab, point.position, point.rotation).GetComponent<AgentAlly>();
        ally.AllyComponent.AllyModel = model;
        Allies.Add(ally);
        return ally;
    }

    /// <summary>
    /// The ally of the id joins at the first reinforcement point and moves through the others.
    /// </summary>
    public void PrepareReinforcement(string param)
    {
        var ally = SpawnAlly(ItemsDataBase.Instance.GetAllyByID(param), LevelManager.Instance.GetEnemyControlPoint(ReinforcementPoints[0]).transform);
        ally.AllyComponent.AttackPoints = ReinforcementPoints.ToArray();
        ally.AllyIndex = Allies.Count + 1;
    }
}

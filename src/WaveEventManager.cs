/*
 * Listens for wave events sent through Messenger and turns them into level targets, rope spawns
 * and retractions, and reinforcement requests. Awake publishes the singleton and sets the defaults
 * before the handlers registered in Start can fire. Each handler receives a message and a string
 * parameter, and target events parse that parameter as an int for WaveManager.SetLevelTarget.
 */
using System;
using UnityEngine;
using PathologicalGames;

public class WaveEventManager : MonoBehaviour
{
	public static WaveEventManager Instance{ get;private set;}
	private Transform _ropePrefab;

	public int CheckCount{ get; private set; }
	public int LimitedTime{ get; private set; }
	public int CheckMarkedCount{ get; private set; }

    public Transform RopeInstance{ get; set; }
    public Transform HelicopterInstance { get; set; }
	void Awake(){
		Instance = this;
		CheckCount = 0;
		LimitedTime = -1;
		// LimitedTime and CheckMarkedCount stay -1 until their events arrive.
		CheckMarkedCount = -1;
        RopeInstance = null;
		if (_ropePrefab == null) {
			_ropePrefab = ResourceManager.Load<Transform>("AIEnemy/Rope");
		}
	}

	void Start(){
		Messenger.AddListener<string, string>(WaveManager.WaveEvent.KillEnemiesCounted.ToString(), (msg, param) => {
			// int.Parse throws if the parameter is not an integer string.
			CheckCount = int.Parse(param);
			WaveManager.Instance.SetLevelTarget(CheckCount, WaveManager.WaveEvent.KillEnemiesCounted);
		});
		
		Messenger.AddListener<string, string>(WaveManager.WaveEvent.TimeLimited.ToString(), (msg, param) => {
			LimitedTime = int.Parse(param);
            WaveManager.Instance.SetLevelTarget(LimitedTime, WaveManager.WaveEvent.TimeLimited);
        });

		Messenger.AddListener<string, string>(WaveManager.WaveEvent.KillMarkedEnemiesCounted.ToString(), (msg, param) => {
			// The marked-kill target replaces the plain kill count with -2, a value the defaults
			// never take.
			CheckCount = -2;
			CheckMarkedCount = int.Parse(param);
            WaveManager.Instance.SetLevelTarget(CheckMarkedCount, WaveManager.WaveEvent.KillMarkedEnemiesCounted);
		});

		Messenger.AddListener<string, string>(WaveManager.WaveEvent.DropRope.ToString(), (msg, param) => {
			// type : [0|1]target id
			WaveManager.Instance.IsRopePulled = false;
            // A parameter such as "1A" spawns a rope at control point "A" only if a helicopter
            // exists, while any other first character spawns it unconditionally.
            if (param.StartsWith("1"))
            {
                if (HelicopterInstance)
                {
                    var pt = LevelManager.Instance.GetEnemyControlPoint(param.Substring(1)).transform;
                    var rope = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn(_ropePrefab, pt.position, pt.rotation);
                    rope.GetComponent<RopeController>().DoScaleTo(msg);
                    HelicopterInstance.GetComponent<AgentEnemyWarGear>().RelatedRope = rope;
                }
                else
                {
                    // Without a helicopter no rope is made and the AI is told to skip.
                    WaveManager.Instance.IsSkipAi = true;
                }
			} else {
				var pt = LevelManager.Instance.GetEnemyControlPoint(param.Substring(1)).transform;
				var rope = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn(_ropePrefab, pt.position, pt.rotation);
				rope.GetComponent<RopeController>().DoScaleTo(msg);
			}
		});

		Messenger.AddListener<string, string>(WaveManager.WaveEvent.PullRope.ToString(), (msg, param) => {
            WaveManager.Instance.IsRopePulled = true;
            if (RopeInstance)
            {
                RopeInstance.GetComponent<RopeController>().DoScaleFrom();
                // Clearing RopeInstance after retracting means a second pull only clears IsSkipAi.
                RopeInstance = null;
            }
            else
            {
                WaveManager.Instance.IsSkipAi = false;
            }
		});

		Messenger.AddListener<string, string>(WaveManager.WaveEvent.Reinforcement.ToString(), (msg, param) => {
			// The raw parameter is passed through unparsed.
			AllyManager.Instance.PrepareReinforcement(param);
		});
	}
}

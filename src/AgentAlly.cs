/*
 * Controls an ally agent: its move target comes from an attack point or a level control point
 * chosen by its index, and its state machine's states depend on that same index. Init, called from
 * Awake, loads the revive effect and the obstacle prefab and subscribes to the "MoveForward" and
 * "AllyMoveForward" messages, which heal or revive the agent and then move it. A pooled navigation
 * obstacle is spawned at the control point from Start and on PlayerPositionController arrivals,
 * and despawned when moving starts or on death. Death reports zero HP to the UI, can end a Sniper
 * level, and plays a sound chosen by model name.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.lanbenex;
using PathologicalGames;
using Prime31.StateKit;

/// <summary>
/// 这是游戏中玩家可以控制的盟军的基类
/// </summary>
public class AgentAlly : AgentAI
{
	/// <summary>
	/// 盟军当前的攻击目标
	/// </summary>
	public AgentEnemy CurrentAttackTarget;

	/// <summary>
	/// Setting the index also recomputes SpawnPoint through GetCurrentMoveTarget, so AllyComponent
	/// and LevelManager must already be usable when it is assigned.
	/// </summary>
	public int AllyIndex
	{
		get { return _allyIndex; }
		set 
		{ 
			_allyIndex = value; 
			// SpawnPoint 曾经是只有producer-consumer模式的盟友用，现在
			// 被PlayerPositionController也给用了，所以还是得赋值。
			SpawnPoint = GetCurrentMoveTarget();
		}
	}

	public AllyComponent	AllyComponent { 	get; private set; }
	
	bool					_canRevive;

	ParticleSystem          _reviveEffect;
	
	ParticleSystem          _effectInstance;

	bool					_isBeObserving;
	
	/// <summary>
	/// Stays -1 until AllyIndex is assigned.
	/// </summary>
	int						_allyIndex = -1;
	
	/// <summary>
	/// Message name carried by an "AllyMoveForward" order; OnMovePathComplete broadcasts it once
	/// and clears it, and it is null for a plain "MoveForward".
	/// </summary>
	string					_moveMsg;
	
	Transform               _obstaclePrefab;
	
	Transform               _obstacleObject;

	/// <summary>
	/// Shared by every ally and built on the first death; maps model names to a death-sound group.
	/// </summary>
	static Dictionary<string, int> _deadSoundGroups;
	
	/// <summary>
	/// Indices above 1 use this ally's attack point for CurrentMoveTargetIndex. Other indices use
	/// the level control point, and also set GatheringItem when a GatheringManager exists.
	/// </summary>
	public override Vector3 GetCurrentMoveTarget()
	{
		if (AllyIndex > 1)
		{
			return AllyComponent.GetAttackPoint (CurrentMoveTargetIndex).transform.position;
		}
		if (GatheringManager.Instance)
		{
			var controlPoint = LevelManager.Instance.GetAlliesControlPoint(AllyIndex).transform;
			// The control point name is cut at its last dot, so "Point.1" looks up the key
			// "Point".
			var name = controlPoint.name.Substring(0, controlPoint.name.LastIndexOf(".", StringComparison.Ordinal));
			// GatheringItem becomes null when no item matches; AddObstacle reads it to pick the
			// obstacle's facing.
			GatheringItem = GatheringManager.Instance.AllItems.ContainsKey (name) ? GatheringManager.Instance.AllItems[name] : null;
		}
		return LevelManager.Instance.GetAlliesControlPoint(AllyIndex).transform.position;
	}

	protected virtual void Init()
	{
		_reviveEffect 		= ResourceManager.Load<ParticleSystem> ("AIAlly/ReviveEffect");
		_obstaclePrefab 	= ResourceManager.Load<Transform> ("Items/_Models/NavAgentObstacle");		
        _canRevive          = true;

		// Both listeners are removed again in OnDestroy.
		Messenger.AddListener<bool>("MoveForward", OnMoveForward);
		Messenger.AddListener<string, bool>("AllyMoveForward", OnAllyMoveForward);
		Messenger.MarkAsPermanent("MoveForward");
		Messenger.MarkAsPermanent("AllyMoveForward");
	}
	
	void OnMoveForward(bool forward)
	{
		OnAllyMoveForward (null, forward);
	}

	void OnAllyMoveForward(string msg, bool forward)
	{
		// Only orders with forward set to true do anything.
		if (!forward)
		{
			return;
		}

		_moveMsg = msg;

		if (IsAlive)
		{
			// Heals 5% of MaxHP, capped at the maximum: with MaxHP 200 and HP 195, HP becomes 205
			// and is then clamped to 200.
			CurrentHP += 0.05f * MaxHP;
			if (CurrentHP > MaxHP)
			{
				CurrentHP = MaxHP;
			}
			OnStartMoveForward ();
			// Index 0 reports to the player head-HP slot, and every other index reports to the
			// ally slot.
			UIMsgCtrl<float>.Broadcast (_allyIndex != 0 ? UIMsg.AllyHeadHp : UIMsg.PlayerHeadHp, CurrentHPPercent);
		}
		else
		{
			// _canRevive is false while a revive timer is pending, so repeated orders during that
			// second start no second revive.
			if (_canRevive)
			{
				ReviveAgent ();
			}
		}
	}

	protected override void InitAiStateMachine ()
	{
		// Indices above 1 start in AIWakeUpState and have no gathering state; lower indices start
		// in AIThinkingState and can gather.
		if (AllyIndex > 1)
		{
			StateMachine = new SKStateMachine<AgentAI> (this, new AIWakeUpState ());
			StateMachine.addState (new AIThinkingState ());
			StateMachine.addState (new AllyAttackState ());
			StateMachine.addState (new AIHideState ());
			StateMachine.addState (new AIMoveState ());
			StateMachine.addState (new AISpecialState ());
		}
		else
		{
			StateMachine = new SKStateMachine<AgentAI> (this, new AIThinkingState ());
			StateMachine.addState (new AllyAttackState ());
			StateMachine.addState (new AIHideState ());
			StateMachine.addState (new AIMoveState ());
			StateMachine.addState (new AISpecialState ());
			StateMachine.addState (new AIGatheringState());
		}
        StateMachine.onStateChanged                     += StateMachine_onStateChanged;
	}
	
	void StateMachine_onStateChanged ()
	{
		// Releases the camera lock taken in BeObserving once the agent leaves the move state.
		if (_isBeObserving && StateMachine.previousState is AIMoveState)
		{
			FPSCameraLockTarget.Unlock (true);
			_isBeObserving = false;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		AllyComponent = GetComponent<AllyComponent> ();
		Init ();		
	}	
	
	protected override void Start()
	{
		base.Start();
		Messenger.Broadcast ("AllyLivingStateChange");
		AddObstacle ();
		PlayerPositionController.OnAgentArrived += AddObstacle;
		PlayerPositionController.OnAgentLeft += DeleteObstacle;
	}	

	protected override void Update ()
	{
		base.Update ();
	}

    void OnDestroy()
    {
		PlayerPositionController.OnAgentArrived -= AddObstacle;
		PlayerPositionController.OnAgentLeft -= DeleteObstacle;
		Messenger.RemoveListener<bool>("MoveForward", OnMoveForward);
		Messenger.RemoveListener<string, bool>("AllyMoveForward", OnAllyMoveForward);
    }
	
	protected override void OnSpawned()
	{
		base.OnSpawned ();
		// SetAllyMaxHp waits until the end of the frame before it reads HP from the ally model.
		StartCoroutine (SetAllyMaxHp ());
	}

	IEnumerator SetAllyMaxHp()
	{
		yield return new WaitForEndOfFrame();
		MaxHP = AllyComponent.AllyModel.CurrentParam(AllyModel.Attributes.HP);
		yield return 0;
	}

    void OnStartMoveForward()
    {
		// The obstacle is removed first; 0.3 s later the NavMeshAgent is disabled and re-enabled,
		// and then the move state starts.
		DeleteObstacle();
        PersistentCoroutine.Timer(0.3f, () =>
        {
            NavMeshAgent.enabled = false;
            NavMeshAgent.enabled = true;
            ChangeToAiMoveState();
        }).Start();
    }

	public override void ChangeToAiMoveState()
	{
		if (StateMachine != null)
		{
			StateMachine.changeState<AIMoveState>();
		}
	}

	public override void ChangeToAiAttackState()
	{	
		if (StateMachine != null)
		{
			StateMachine.changeState<AllyAttackState>();
		}
	}

	public override Agent FindAttackTarget()
	{
		// There is no target while a preset enemy is active; otherwise a random tracked enemy must
		// pass IsValidEnemy.
		CurrentAttackTarget = AgentEnemy.IsPresetEnemy ? null : TrackEnemy.TrackRandom(IsValidEnemy);
		return CurrentAttackTarget;
    }

	bool IsValidEnemy(AgentEnemy enemy)
	{
		if (enemy && enemy.IsAlive)
		{
			// Line-of-sight test cast from one unit above the body. It passes only if the first
			// blocker hit is on the Enemy layer and belongs to this same enemy, so enemies behind
			// cover or behind another enemy are rejected.
			Vector3 origin = BodyPosition + Vector3.up;
			RaycastHit hit;
			if (Physics.Raycast(origin, enemy.BodyPosition - origin, out hit, Mathf.Infinity, Layer.Mask.FriendlyBulletBlockersForAlly))
			{
				GameObject go = hit.collider.gameObject;
				if (go.layer == Layer.Enemy && go.GetComponentInParent<AgentEnemy>() == enemy)
				{
					return true;
				}
			}
		}
		return false;
	}

    protected override void TakeDamage(Agent inAttacker, float inDamage, Transform inHitTransform, Vector3 inImpulse, string inWeaponId, E_DamageType damageType, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
    {
		AgentEnemyZombie zombie = inAttacker as AgentEnemyZombie;
        // Damage from an exploding zombie is ignored while that zombie has a current
        // fortification.
        if (zombie && zombie.AiComponet.AISetting.Explosion && zombie.CurrentFortification)
        {
            return;
        }
		base.TakeDamage(inAttacker, inDamage, inHitTransform, inImpulse, inWeaponId, damageType, bodyPart, bodyPartDestroyed);
	}

	protected override void OnAgentTakeDamage ()
	{
		base.OnAgentTakeDamage ();
		UIMsgCtrl<float>.Broadcast (_allyIndex != 0 ? UIMsg.AllyHeadHp : UIMsg.PlayerHeadHp, CurrentHPPercent);
	}
	
	/// <summary>
	/// 角色死亡时做出反应，一般为播放死亡动画，然后触发销毁或回收行为
	/// </summary>	
    public override void OnAgentDead()
    {
        base.OnAgentDead();
        Animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_DYING);
		UIMsgCtrl<float>.Broadcast (_allyIndex != 0 ? UIMsg.AllyHeadHp : UIMsg.PlayerHeadHp, 0f);
		
		// In Sniper levels, once no ally in AllyManager is alive, the game is flagged over and
		// "AllyDying" is broadcast.
		if (GameManager.LevelType == GameManager.GameType.Sniper)
		{
			var agents = new List<Agent>();
			if(AllyManager.Instance && AllyManager.Instance.Allies.Count> 0)
			{
				agents.AddRange(AllyManager.Instance.Allies.ToArray());
			}
			agents.RemoveAll(x => x.IsAlive == false);

			if (agents.Count <= 0)
			{
				GameManager.IsGameOver = true;
			    Messenger.Broadcast("AllyDying");
			}
				
		}

		var code = AllyComponent.AllyModel.PName;
	    int groupType = -1;
	    if (code != null)
	    {
	        if (_deadSoundGroups == null)
	        {
	            _deadSoundGroups = new Dictionary<string, int>(3)
	            {
	                { "Ally12", 0}, {"Ally14", 1}, {"Ally15", 1}
	            };
	        }

	        // Unknown names, and a null name, stay at group -1 and play the dog sound; for example
	        // "Ally14" maps to 1 and plays the cat sound.
	        if (!_deadSoundGroups.TryGetValue(code, out groupType))
	        {
	            groupType = -1;
	        }
	    }

        switch (groupType)
        { 
            case 0:
				GamingSoundController.Instance.PlayRabbitDeadSound(Transform);
                break;
            case 1:
				GamingSoundController.Instance.PlayCatDeadSound(Transform);
                break;
            default:
				GamingSoundController.Instance.PlayDogDeadSound(Transform);
                break;
        }
        DeleteObstacle();
    }

	protected virtual void ReviveAgent ()
	{
        // Blocks further revives until OnAgentRevive runs one second later.
        _canRevive      = false;
        
		PersistentCoroutine.Timer(1, OnAgentRevive).Start ();
	}
	
	protected virtual void OnAgentRevive()
	{
		_canRevive = true;
		Animator.SetTrigger (GlobalKeys.ANIMATOR_HASH_REVIVE);
        // Comes back with 5% of MaxHP, for example 10 of 200, and moves forward again.
        CurrentHP = 0.05f * MaxHP;
        OnStartMoveForward();

		UIMsgCtrl<float>.Broadcast (_allyIndex != 0 ? UIMsg.AllyHeadHp : UIMsg.PlayerHeadHp, CurrentHPPercent);
		Messenger.Broadcast ("AllyLivingStateChange");
	}

	public void BeObserving ()
	{
		if (_isBeObserving)
		{
			return;
		}
		_isBeObserving = true;
		FPSCameraLockTarget.LookAtAlly(this);
	}

	/// <summary>
	/// 结束当前移动状态后做出的反应
	/// </summary>
	public override void OnMovePathComplete ()
	{
		// Turns the agent to the control point's forward direction on arrival.
		transform.rotation = Quaternion.LookRotation (LevelManager.Instance.GetAlliesControlPoint (AllyIndex).transform.forward);
		if (!string.IsNullOrEmpty (_moveMsg))
		{
			Messenger.Broadcast (_moveMsg);
			_moveMsg = null;
		}
		// Counts one more arrival for PlayerPositionController.
		PlayerPositionController.OurAgentCount++;
    }

	void AddObstacle()
	{
		if (LevelManager.Instance == null) { return; }		
        var point           = LevelManager.Instance.GetAlliesControlPoint(AllyIndex);
        if (point == null) { return; }
        var fence           = point.transform;

		if (_obstaclePrefab == null) { return; }
		// Spawned at the control point; it faces opposite the ally's forward direction when a
		// gathering item is set, and the fence's forward direction otherwise.
		_obstacleObject = PoolManager.Pools ["POOL_WILL_DESTROY"].Spawn (_obstaclePrefab, fence.position, Quaternion.LookRotation (GatheringItem ? -1 * transform.forward : fence.forward));
	}
	
	void DeleteObstacle()
	{
		// Returns early when no obstacle is spawned, so repeated calls do nothing.
		if (_obstacleObject == null) { return; }
		PoolManager.Pools ["POOL_WILL_DESTROY"].Despawn (_obstacleObject);
		_obstacleObject = null;
	}
}

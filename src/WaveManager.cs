/*
 * Runs a level's enemy waves from the wave settings loaded for the level's wave ID. Each wave's
 * spawn entries get random times within the wave's spawn duration, and Update fires them in time
 * order. AI entries spawn through a pool, loading the prefab asynchronously on a miss, while event
 * entries start configured Messenger events. The wave index advances when a wave is cleared, when
 * its end timer runs out, when spawning completes after a non-duration event, or when an event
 * finishes. Victory comes from kill counts, a time limit or the last wave; missions are then
 * settled and "GameWin" is broadcast. Preset-enemy sections hold AI spawns back until a
 * MoveForward message or the section's end event releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using System.Linq;
public class WaveManager : MonoBehaviour
{
    /// <summary>
    /// Number of waves rewound in Endless mode on reaching the last wave. The CurrentWaveIndex
    /// setter either subtracts it or uses it to index back into _playerMoveForwardList.
    /// </summary>
    const int EndlessWaves = 2;
    
    /// <summary>
    /// Member names double as Messenger message keys through ToString and are compared with the
    /// second dot-separated part of event spawn IDs.
    /// </summary>
    [Flags]
    public enum WaveEvent
    {
        PlayerMoveForward = 0,
        KillEnemiesCounted = 1,
        TimeLimited = 2,
        KillMarkedEnemiesCounted = 4,
        
        DropRope = 8,
        PullRope = 16,
        
        PresetEnemyBegin = 32,
        PresetEnemyEnd = 64,
		HelicopterCrashed = 128,
        
        Reinforcement = 256,
        
        UpdateWaveTip = 512,
        
        /// <summary>
        /// These three are used only by name, as message keys.
        /// </summary>
        SceneAniBegin = 150,
        SceneAniEnd = SceneAniBegin + 1,
        SpecialEnemyAni = SceneAniBegin + 2,
    }

    /// <summary>
    /// Pairs a spawn entry with the game time at which Update should fire it.
    /// </summary>
    private class WaveSpawner
    {
        public SpawnModel ToSpawnModel { get; set; }

        public float Time { get; set; }

    }
    public static WaveManager Instance { get; private set; }
	/// <summary>
	/// When true, AI entries are dropped instead of spawned, and the wave advances as soon as its
	/// spawning completes.
	/// </summary>
	public bool IsSkipAi{get; set; }
    
    public bool IsRopePulled { get; set; }

    /// <summary>
    /// Set by scene animations to the player or to the first AI spawned after a "SceneEnemy"
    /// animation begins.
    /// </summary>
    public GameObject AniCameraFocus;

    private int _currentWaveIndex = 0;
    /// <summary>
    /// Game time at which the wave advances even with enemies left; 0 disables the timeout.
    /// </summary>
    private float _waveEndTime = 0f;
    private List<WaveSpawner> _waveSpawners;
    private WavesSettings _wavesSettings;
    /// <summary>
    /// True while _waveSpawners still holds unfired entries for the current wave.
    /// </summary>
    private bool _updateWave = false;
    private int _tempIndex = -1;
    private int _waveLength = 0;
    /// <summary>
    /// Set when the last started event is not a duration event, so WaveSpawnCompleted advances the
    /// wave instead of waiting for OnEventFinished.
    /// </summary>
    private bool _isEventWithoutCallback = false;
    
    /// <summary>
    /// AI entries whose spawn coroutine has not finished. Wave-clear checks require this to be
    /// empty, so a wave is not judged cleared while its last spawns are still loading.
    /// </summary>
    private readonly List<SpawnModel> _spawningList = new List<SpawnModel>();

    /// <summary>
    /// Stays at -1 until a "SceneVoid" animation sets it; time-limit checks are off until then.
    /// </summary>
    public float GameBeginTime{get;set;}
    
    public bool IsLastEnemy{get;private set;}

    public int TotalWaveTipCount{get;private set;}
    
    /// <summary>
    /// Chooses between an immediate and a 3-second-delayed "GameWin" broadcast.
    /// </summary>
    public bool IsPlayerLastKill { get; set; }

    public Mission TimeLimitedMission { get; private set; }
    public Mission AllyAliveMission { get; private set; }
    public Mission PlayerHpRemainMission { get; private set; }
    public Mission SpecifiedWeaponMission { get; private set; }
    public string LevelTarget { get; private set; }

    /// <summary>
    /// AI entries held back during a preset-enemy section until DoPresetSpawn releases them.
    /// </summary>
    private readonly List<SpawnModel> _presetSpawningList = new List<SpawnModel>();
    /// <summary>
    /// Endless mode only: the wave indices where PlayerMoveForward events fired, or the preset
    /// section's start wave. These are the rewind targets.
    /// </summary>
    private readonly List<int> _playerMoveForwardList = new List<int>();
    /// <summary>
    /// When true, Update returns at once, which halts spawning, the wave timeout and the time-limit
    /// checks.
    /// </summary>
    private bool _canStopWave;

    /// <summary>
    /// Wave index where the active preset section began, or -1 when none is active.
    /// </summary>
    private int _presetBeginIndex = -1;

    public int CurrentWaveIndex 
    {
        get { return _currentWaveIndex; }
        // Values at or past the wave count are ignored, so further increments at the last wave do
        // nothing. Otherwise the outgoing wave is ended and the new wave's spawners are scheduled.
        // In Endless mode, the index is rewound after the last wave is scheduled, so its spawns
        // still run. Example: with _playerMoveForwardList = [1,4,7], the index becomes list[1] - 1
        // = 3, so the next increment starts wave 4. With two or fewer entries, the index drops by
        // 2; for 6 waves, 5 becomes 3.
        set
        {
            if ( value >= _waveLength ) return;
            
            WaveEnded(_wavesSettings.Waves[CurrentWaveIndex]);
            _currentWaveIndex = value;
            FlushWaveSpawners(_wavesSettings.Waves[CurrentWaveIndex]);

            if ( GameManager.LevelMode == GameManager.GameMode.Endless && value == _waveLength - 1)
            {
           
                int lastWaveIndex = _playerMoveForwardList.Count - 1;
                    if(lastWaveIndex > 1)
                    {
                        LevelManager.Instance.PlayerEndlessMove(EndlessWaves);
                        _currentWaveIndex = _playerMoveForwardList[lastWaveIndex - (EndlessWaves - 1)] - 1;
                    }
                    else
                    {
                        _currentWaveIndex -= EndlessWaves;
                    }
            }
        }
    }

    void Awake()
    {
        GameBeginTime = -1;
        Instance = this;

        // Load waves settings
        _wavesSettings = WavesSettingsManager.Construct().Get(LevelManager.Instance.WaveID);
        if (null == _wavesSettings)
        {
            // Without settings for this wave ID the component removes itself, and the reset below
            // is skipped.
            Destroy(this);
        }
        else
        {
	         IsSkipAi = false;
            IsRopePulled = false;
            TotalWaveTipCount = 0;
            _spawningList.Clear();
            _presetSpawningList.Clear();
            _playerMoveForwardList.Clear();
            _currentWaveIndex = 0;
            _waveLength = _wavesSettings.Waves.Length;
            _waveSpawners = new List<WaveSpawner>();
            _canStopWave = false;

            // These kill counters live on AgentEnemy's type rather than on an instance, so they
            // are reset here and again in OnDestroy.
            AgentEnemy.EnemiesKilledCount = -1;
            AgentEnemy.MarkedEnemiesKilledCount = 0;
            AgentEnemy.OnEnemyDead += OnEnemyDead;
            PlayerWeaponsController.ChangePlayerWeapon += ChangePlayerWeapon;

	         LevelTarget = Localization.Format("game-victory-event-KillEnemiesCounted-0");
        }
        

        // Every listener added here is removed in RemoveListener, which OnDestroy calls; the two
        // lists must stay in step.
        Messenger.AddListener( "AttackPresetEnemy", OnAttackPresetEnemy);
        Messenger.AddListener<bool>("MoveForward", DoPresetSpawn);
        Messenger.AddListener<string, string>(WaveEvent.PresetEnemyBegin.ToString(), OnPresetEnemyBegin);
        Messenger.AddListener<string, string>(WaveEvent.PresetEnemyEnd.ToString(), OnPresetEnemyEnd);
        Messenger.AddListener<string, string>(WaveEvent.SceneAniBegin.ToString(), OnSceneAniBegin);
        Messenger.AddListener<string, string>(WaveEvent.SceneAniEnd.ToString(), OnSceneAniEnd);
        Messenger.AddListener<string, string>(WaveEvent.SpecialEnemyAni.ToString(), OnSpecialEnemyAni);
        Messenger.AddListener<string, string>(WaveEvent.UpdateWaveTip.ToString(), UpdateWaveTip);
        Messenger.MarkAsPermanent("AttackPresetEnemy");
        Messenger.MarkAsPermanent("MoveForward");
        Messenger.MarkAsPermanent(WaveEvent.PresetEnemyBegin.ToString());
        Messenger.MarkAsPermanent(WaveEvent.PresetEnemyEnd.ToString());
        Messenger.MarkAsPermanent(WaveEvent.SceneAniBegin.ToString());
        Messenger.MarkAsPermanent(WaveEvent.SceneAniEnd.ToString());
        Messenger.MarkAsPermanent(WaveEvent.SpecialEnemyAni.ToString());
        Messenger.MarkAsPermanent(WaveEvent.UpdateWaveTip.ToString());
	}

    void RemoveListener()
    {
        Messenger.RemoveListener("AttackPresetEnemy", OnAttackPresetEnemy);
        Messenger.RemoveListener<bool>("MoveForward", DoPresetSpawn);
        Messenger.RemoveListener<string, string>(WaveEvent.PresetEnemyBegin.ToString(), OnPresetEnemyBegin);
        Messenger.RemoveListener<string, string>(WaveEvent.PresetEnemyEnd.ToString(), OnPresetEnemyEnd);
        Messenger.RemoveListener<string, string>(WaveEvent.SceneAniBegin.ToString(), OnSceneAniBegin);
        Messenger.RemoveListener<string, string>(WaveEvent.SceneAniEnd.ToString(), OnSceneAniEnd);
        Messenger.RemoveListener<string, string>(WaveEvent.SpecialEnemyAni.ToString(), OnSpecialEnemyAni);
        Messenger.RemoveListener<string, string>(WaveEvent.UpdateWaveTip.ToString(), UpdateWaveTip);
    }

    void Start()
    {
        AgentEnemy.IsPresetEnemy = false;
        AgentEnemy.IsAggressivePresetEnemy = false;
        // Schedules wave 0. If several missions share a type, the last one in the list is kept.
        FlushWaveSpawners(_wavesSettings.Waves[CurrentWaveIndex]);

        // assign mission
        foreach (var mission in MissionManager.Instance.CurrentLevelMission)
        {
            if (mission.Type == MissionType.LimitTime)
            {
                TimeLimitedMission = mission;
            }

            if (mission.Type == MissionType.AllyAlive)
            {
                AllyAliveMission = mission;
            }

            if (mission.Type == MissionType.PlayerHPRemain)
            {
                PlayerHpRemainMission = mission;
            }

            if (mission.Type == MissionType.SpecifiedWeapon)
            {
                SpecifiedWeaponMission = mission;
            }
        }
    }

	public void OnDestroy()
	{
        // Undoes the invincibility set in OnAllWavesCompled along with Awake's subscriptions.
        AgentPlayer.Player.IsInvincible = false;
        AgentEnemy.EnemiesKilledCount = -1;
        AgentEnemy.MarkedEnemiesKilledCount = 0;
        AgentEnemy.OnEnemyDead -= OnEnemyDead;
        PlayerWeaponsController.ChangePlayerWeapon -= ChangePlayerWeapon;
        RemoveListener();
    }

    private void OnEnemyDead(AgentEnemy lastEnemy)
    {
        // With no kill-count target, no pending spawners and the last wave reached, victory comes
        // once no enemies are alive and none are still spawning. Otherwise a reached kill or
        // marked-kill target wins. Failing both, a fully spawned and cleared wave moves to the
        // next wave.
        if (!_updateWave && WaveEventManager.Instance.CheckCount == 0 && CurrentWaveIndex >= _waveLength - 1)
        {
            if (AgentEnemy.AgentEnemies.Count == 0 && _spawningList.Count == 0)
            {
                OnCountedEnemiesKilledVictory(lastEnemy);
            }
        }
        else if (WaveEventManager.Instance.CheckCount == AgentEnemy.EnemiesKilledCount)
        {
            OnCountedEnemiesKilledVictory(lastEnemy);
        }
        else if (WaveEventManager.Instance.CheckMarkedCount == AgentEnemy.MarkedEnemiesKilledCount)
        {
            OnCountedEnemiesKilledVictory(lastEnemy);
        }
        else if (!_updateWave && AgentEnemy.AgentEnemies.Count == 0 && _spawningList.Count == 0)
        {
            CurrentWaveIndex++;
        }
    }

    void ChangePlayerWeapon(GunModel currentGun)
    {
        // A specified-weapon mission forces the player back to the slot of the mission gun's type.
        // The level's PortableArms value then limits play to the main weapon (0) or the secondary
        // weapon (1); other values leave the choice free.
        if (SpecifiedWeaponMission != null)
        {
            var gunModel = ItemsDataBase.Instance.GetGunByID(SpecifiedWeaponMission.ID);
            if (gunModel.Type != currentGun.Type)
            {
                // The gun's item type, cast to int, is used as the weapon slot index, matching
                // slots 0 and 1 below.
                AgentPlayer.Player.PlayerWc.ChangeWeapon(((int)gunModel.Type));
            }
        }

        switch (GameManager.CurrentPlayingLevel.PortableArms)
        {
            case 0:
                if (currentGun.Type != ItemTypes.MainWeapon)
                {
                    AgentPlayer.Player.PlayerWc.ChangeWeapon(0);
                }
                break;

            case 1:
                if (currentGun.Type != ItemTypes.SecondaryWeapon)
                {
                    AgentPlayer.Player.PlayerWc.ChangeWeapon(1);
                }
                break;
        }
    }

    
    private IEnumerator CollectGC()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            GC.Collect();
        }
    }

    private void FlushWaveSpawners( WaveModel model )
    {
        // Each entry gets a time drawn uniformly from now to now plus WaveSpawnDuration. The
        // wave's index and level are written onto the shared SpawnModel itself.
        _waveSpawners.Clear();

        for ( int i = model.Spawns.Length; i > 0; )
        {
            var waveSpawner = new WaveSpawner
            {
                ToSpawnModel = model.Spawns[--i],
                Time = TimeManager.GameTime + UnityEngine.Random.Range( 0f, model.WaveSpawnDuration ),
            };
            waveSpawner.ToSpawnModel.Index = model.WaveIndex;
            waveSpawner.ToSpawnModel.WaveLevel = model.WaveLevel;
            _waveSpawners.Add(waveSpawner);
        }
        // Sorted ascending so Update only has to inspect the front. Example: at game time 100 with
        // draws of 103.2, 100.5 and 108, entries fire in the order 100.5, 103.2, 108.
        _waveSpawners.Sort( ( x, y ) => x.Time.CompareTo( y.Time ) );

        // A wave with no spawns goes straight to the timeout branch in Update. A WaveEndDuration
        // of 0 or less means no timeout.
        _updateWave = _waveSpawners.Count > 0;
        _waveEndTime = model.WaveEndDuration <= 0.0f 
                     ? 0.0f
                     : TimeManager.GameTime + model.WaveEndDuration;
    }

    void Update()
    {
        if (_canStopWave)
        {
            return ;
        }
        if ( _updateWave )
        {
            // Fires every entry that is due, so several can spawn in one frame. The break after
            // WaveSpawnCompleted stops a refilled list from the next wave firing in the same
            // frame.
            while ( _waveSpawners[0].Time <= TimeManager.GameTime )
            {
                DoSpawnSpawnModel( _waveSpawners[0].ToSpawnModel );
                _waveSpawners.RemoveAt(0); 
                _updateWave = _waveSpawners.Count > 0;
                if ( !_updateWave )
                {
                    WaveSpawnCompleted();
                    break; 
                }
            }
        }
        else if ( _waveEndTime > 0f && _waveEndTime <= TimeManager.GameTime ) 
        {
            CurrentWaveIndex++;
        }
        // judge victory
        if (GameBeginTime > 0 && WaveEventManager.Instance.LimitedTime > 0 && WaveEventManager.Instance.LimitedTime <= TimeManager.GameTime - GameBeginTime)
        {
            OnTimeLimitedVictory();
        }

        if (GameBeginTime > 0 && TimeLimitedMission != null && TimeLimitedMission.CurrentState() != MissionState.Idle 
            && TimeLimitedMission.Target <= (TimeManager.GameTime - GameBeginTime))
        {
            TimeLimitedMission.Stop();
        }
        
    }

    private void WaveSpawnCompleted()
    {
        // Fires when a wave's last entry has been spawned. Without a non-duration event or skipped
        // AI, the wave waits for OnEnemyDead, its timeout or OnEventFinished.
        if ( _isEventWithoutCallback )
        {
            _isEventWithoutCallback = false;
            CurrentWaveIndex++;
        }
	    else if(IsSkipAi)
	    {
		    CurrentWaveIndex++;
	    }

    }

    private void WaveEnded(WaveModel model)
    {
      
    }

    
    private void DoSpawnSpawnModel( SpawnModel spawnModel )
    {
        switch (spawnModel.Type)
        {
	        case E_SpawnType.AI:
	            // Skipped AI also cancels the wave timeout. During a preset section, AI entries
	            // are queued; event entries always start, and other types are ignored.
	            if (IsSkipAi)
	            {
		             //关闭波次持续
		            _waveEndTime = 0;
                   
               }
                else if (_presetBeginIndex >= 0)
                {
                    _presetSpawningList.Add(spawnModel);
                }
                else
                {
                    DoSpawnAi(spawnModel);
                }
	            break;
	        case E_SpawnType.Event:
	            DoSpawnEvent(spawnModel);
	            break;
	        default:
	            return;
        }
    }

    void DoSpawnAi(SpawnModel spawnModel)
    {
        // StartCoroutine runs until the coroutine's first yield, which waits a frame, so the entry
        // is already tracked before any spawning happens.
        StartCoroutine("DoCoroutineSpawnAI", spawnModel);
        _spawningList.Add(spawnModel);
    }
    
    IEnumerator DoCoroutineSpawnAI(SpawnModel spawnModel)
    {
        yield return null;              //等待一帧

        // The ID is the AI name, optionally followed by ".specialPoint". Example: "Grunt.P2" in
        // Elite mode looks up "GruntE" and sets SpecialPoint to "P2".
        var ids = spawnModel.ID.Split('.');
        // get ai data
	    var aiName = ids[0];
	    if (GameManager.LevelMode == GameManager.GameMode.Elite)
	    {
		    aiName += "E";
	    }
        var aiData = ItemsDataBase.Instance.GetAIData(aiName);
        AISetting settings = null;
        // The AI data must be an ally, enemy or zombie setting; any other type leaves settings
        // null before the prefab lookup.
        if (aiData is AllySetting)
        {
            settings = aiData as AllySetting;
        }
        else if (aiData is EnemySetting)
        {
            settings = aiData as EnemySetting;
        }
        else if (aiData is ZombieSetting)
        {
            settings = aiData as ZombieSetting;
        }

        // spawn point
        Transform point;
        // While the event manager has a rope instance, every AI appears there; otherwise it
        // appears at the control point of the entry's first point.
        if (WaveEventManager.Instance.RopeInstance)
        {
            point = WaveEventManager.Instance.RopeInstance;
        }
        else
        {
            point = LevelManager.Instance.GetEnemyControlPoint(spawnModel.Points[0]).transform;
        }

        // The pool key is the part after the first '/'. Example: "Enemies/Soldier" spawns
        // "Soldier". On a pool miss the coroutine keeps loading the prefab asynchronously until it
        // gets one, and the pool spawns it.
        var prefab = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn( settings.PrefabPath.Split('/')[1], point.position, point.rotation);
        while (prefab == null)
        {
            DEBUG.Log("aaa" + settings.PrefabPath);

            ResourceRequest loadRequest;
            // When LoadAsync returns no asset, the coroutine yields on the request and tries again
            // on the next pass.
            var loaded = ResourceManager.LoadAsync<Transform>(settings.PrefabPath, out loadRequest);
            if (loaded != null)
            {
                prefab = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn(loaded, point.position, point.rotation);
                break;
            }
            yield return loadRequest;
        }
        
        if (ids.Length > 1)
        {
            var agent = prefab.GetComponent<AgentAI>();
            if (agent != null)
            {
                agent.SpecialPoint = ids[1];
            }
        }
        
        var enemyCompo = prefab.GetComponent<EnemyComponet>();
        if ( enemyCompo )
        {
            enemyCompo.AttackPoints = spawnModel.Points;
			if(settings is ZombieSetting)
			{
				var zombieSetting = settings as ZombieSetting;
				// A Level of 0 or less falls back to the wave level: Level 0 with WaveLevel 3
				// gives 3, while Level 5 stays 5. Only a Mark of 1 makes the AI marked.
				zombieSetting.Level = (spawnModel.Level) <= 0 ? (spawnModel.WaveLevel) : spawnModel.Level;
				zombieSetting.Marked = (spawnModel.Mark == 1);
				enemyCompo.AISetting = zombieSetting;
			}
			else if(settings is EnemySetting)
			{
				var enemySetting = settings as EnemySetting;
				enemySetting.Level = (spawnModel.Level) <= 0 ? (spawnModel.WaveLevel) : spawnModel.Level;
				enemySetting.Marked = (spawnModel.Mark == 1);
				enemyCompo.AISetting = enemySetting;
			}
        }

        var barrelCompo = prefab.GetComponent<BarrelController>();
        if ( barrelCompo )
        {
            barrelCompo.Points = spawnModel.Points;
            // Barrels follow the entry's points at the AI data's move speed.
            barrelCompo.MoveSpeed = settings.MoveSpeed;
        }

        // A pending "SceneEnemy" animation focuses on the first AI spawned afterwards. Clearing
        // _aniType limits this to one AI.
        if ( "SceneEnemy".Equals( _aniType ) && AniCameraFocus == null )
        {
            AniCameraFocus = prefab.gameObject;
            Messenger.Broadcast("Ani_EnterScene", _aniParam);
            _aniType = null;
        }
        
        // Keeps the entry in _spawningList for one more frame after the prefab exists.
        yield return 0;
        _spawningList.Remove(spawnModel);
    }

    void DoSpawnEvent(SpawnModel spawnModel)
    {
        // The ID is group.EventName, optionally followed by a parameter and further parts; the
        // second part is required.
        var ids = spawnModel.ID.Split('.');

        //  preset enemy event begin
        if (WaveEvent.PresetEnemyBegin.ToString().Equals(ids[1]))
        {
            // A fourth dot-separated part makes preset enemies aggressive.
            _presetBeginIndex = CurrentWaveIndex;
            AgentEnemy.IsPresetEnemy = true;

            //                  3.PresetEnemyBegin.Attack
            if (ids.Length > 3)
            {
                AgentEnemy.IsAggressivePresetEnemy = true;
            }
            else
            {
                AgentEnemy.IsAggressivePresetEnemy = false;
            }
        }

        // preset enemy event end
        if (WaveEvent.PresetEnemyEnd.ToString().Equals(ids[1]))
        {
            // The index is reset first because DoPresetSpawn(false) releases held AI only when no
            // section is active.
            _presetBeginIndex = -1;
            DoPresetSpawn(false);
        }

        // preset enemy follow player forward
        if ( WaveEvent.PlayerMoveForward.ToString().Equals( ids[ 1 ] ) )
        {
            if ( GameManager.LevelMode == GameManager.GameMode.Endless)
            {
                // During a preset section, the section's start wave is recorded instead of the
                // current wave.
                _playerMoveForwardList.Add(_presetBeginIndex >= 0 ? _presetBeginIndex : CurrentWaveIndex);
            }
        }

        // Looked up by the first two parts. Unknown events, or events that are not Messenger
        // events, stop here after the preset bookkeeping above.
        var eventSettings = EventSettingsManager.Construct().Get( ids[ 0 ] + '.' + ids[ 1 ] ) as MessengerEventSettings;
        if( null == eventSettings )
        {
            return;
        }

        _isEventWithoutCallback = !eventSettings.DurationEvent;

        

        // The third part, or an empty string if there is none, becomes the event parameter.
        eventSettings.EventParam = ids.Length <= 2 ? string.Empty : ids[2];
        eventSettings.EventStartMessenger = ids[1];
        eventSettings.EventFinishAction = OnEventFinished;

        if ( AllyManager.Instance )
        {
            // Reinforcement points are replaced with this entry's points.
            AllyManager.Instance.ReinforcementPoints.Clear();
            AllyManager.Instance.ReinforcementPoints.AddRange(spawnModel.Points);
        }
        eventSettings.DoStartEvent();
    }

    private void DoPresetSpawn( bool isPlayerMoveForward )
    {
        // player moving forward
        if (isPlayerMoveForward)
        {
            // A MoveForward message releases held AI only while a section is active; the
            // end-of-section call releases them only after the index is cleared. Each release
            // spawns the whole queue and empties it.
            if (_presetBeginIndex >= 0 && _presetSpawningList.Count > 0)
            {
                foreach (var spawnModel in _presetSpawningList)
                {
                    DoSpawnAi(spawnModel);
                }
                _presetSpawningList.Clear();
            }
        }
        // player retreating
        else
        {
            if (_presetBeginIndex < 0 && _presetSpawningList.Count > 0)
            {
                foreach (var spawnModel in _presetSpawningList)
                {
                    DoSpawnAi(spawnModel);
                }
                _presetSpawningList.Clear();
            }
        }
    }

    void OnEventFinished()
    {
        // A finished event is ignored while the wave still has unfired entries. Otherwise the last
        // wave triggers victory and any earlier wave advances.
        if (!_updateWave)
        {
            if ( CurrentWaveIndex >= _waveLength - 1)
            {
                OnLastOutpostArrivedVictory();
            }
	        else
	        {
		       
		       CurrentWaveIndex++;
	        }
        }
    }

    void OnAllWavesCompled()
    {
	    // Pauses the waves and makes the player invincible, then marks each qualifying mission
	    // complete by setting Current to Target.
	    PauseWave();
        AgentPlayer.Player.IsInvincible = true;
        if (TimeLimitedMission != null && TimeLimitedMission.CurrentState() != MissionState.Idle)
        {
            TimeLimitedMission.Current = TimeLimitedMission.Target;
        }

        // Needs at least one ally and every ally alive; with no allies, this mission stays
        // incomplete.
        if (AllyAliveMission != null && AllyManager.Instance.Allies.Count > 0)
        {
            var areAlliesAlive = AllyManager.Instance.Allies.All(t => t.IsAlive);
            if (areAlliesAlive)
            {
                AllyAliveMission.Current = AllyAliveMission.Target;
            }
        }

        // Compares remaining HP, as a percentage of max HP, against the mission target.
        if (PlayerHpRemainMission != null && (AgentPlayer.Player.CurrentHP / AgentPlayer.Player.MaxHP) * 100 >= PlayerHpRemainMission.Target)
        {
            PlayerHpRemainMission.Current = PlayerHpRemainMission.Target;
        }

        if (SpecifiedWeaponMission != null)
        {
            var weaponID = AgentPlayer.Player.PlayerWc.ActiveWeapon.FirearmSetting.ID;
            // Needs the weapon never to have been changed and the active weapon's ID to equal the
            // mission ID.
            if (!AgentPlayer.Player.PlayerWc.IsWeaponChanged && SpecifiedWeaponMission.ID.Equals(weaponID))
            {
                SpecifiedWeaponMission.Current = SpecifiedWeaponMission.Target;
            }
        }

        GameManager.IsGameOver = true;
        if ( IsPlayerLastKill )
        {
            Messenger.Broadcast("GameWin");
        }
        else
        {
            PersistentCoroutine.Timer( 3f, () => Messenger.Broadcast("GameWin") ).Start();
        }
    }

    // count ai dead
    void OnCountedEnemiesKilledVictory(AgentEnemy lastEnemy)
    {
        // Disables UI raycasts. If the game is already over, only the weapon flare is hidden.
        // Otherwise the camera focuses on the last enemy and OnAllWavesCompled runs as the focus
        // callback. With weapon index 1, "OnLastKillBySniper" is broadcast and focus starts after
        // 0.5 s.
        IsLastEnemy = true;
        GamingManager.Instance.UIManager.Gaming.blocksRaycasts = false;

        if (GameManager.IsGameOver)
        {

            var weapon = AgentPlayer.Player.PlayerWc.ActiveWeapon.GetComponent<WeaponFirearm>();
            var effect = weapon.WeaponEffect;
            if (effect != null)
            {
                effect.ShowFlare(false);
            }
        }
        else
        {
            if ( AgentPlayer.Player.PlayerWc.CurrentWeaponIndex == 1 )
            {
                Messenger.Broadcast("OnLastKillBySniper");
                PersistentCoroutine.Timer( 0.5f, () =>
                                                 {
                                                     lastEnemy.FocusOn( OnAllWavesCompled );
                                                 } ).Start();
            }
            else
            {
                lastEnemy.FocusOn( OnAllWavesCompled );
            }
        }
    }

    // time limited
    void OnTimeLimitedVictory()
    {
        // Stops Update so the time-limit check cannot fire again on later frames.
        _canStopWave = true;
        OnAllWavesCompled();
    }

    // last outpost
    void OnLastOutpostArrivedVictory()
    {
        OnAllWavesCompled();
    }

    void OnPresetEnemyBegin(string msg, string param)
    {
        // Preset mode is flagged here only at wave 0. The parameter is parsed as the preset enemy
        // count, and non-numeric text throws.
        if (CurrentWaveIndex == 0)
        {
            AgentEnemy.IsPresetEnemy = true;
        }
        AgentEnemy.PresetEnemyNum = Convert.ToInt32(param);
    }

    void OnPresetEnemyEnd(string msg, string param)
    {
        // Pauses waves during preset mode until an "AttackPresetEnemy" message clears the flag.
        if (AgentEnemy.IsPresetEnemy)
        {
            _canStopWave = true;
        }

        Messenger.Broadcast(msg);
    }

    void OnAttackPresetEnemy()
    {
        _canStopWave = false;
    }

    string _aniType;
    string _aniParam;
    void OnSceneAniBegin(string msg, string param)
    {
        // The text before the first '_' selects the animation type; for example,
        // "ScenePlayer_intro" selects ScenePlayer. "SceneEnemy" defers the broadcast to the next
        // AI spawn. "ScenePlayer" and "ScenePath" pause waves unless preset mode is on.
        // "SceneVoid" starts the clock for time limits.
        var parts = param.Split('_');
        _aniType = parts[0];
        AniCameraFocus = null;
        _aniParam = null;
        switch (_aniType)
        {
	        case "SceneEnemy":
	            _aniParam = param;
	            break;
	        case "ScenePlayer":
	            AniCameraFocus = AgentPlayer.Player.gameObject;
	            Messenger.Broadcast("Ani_EnterScene", param);
	            if ( !AgentEnemy.IsPresetEnemy )
	            PauseWave();
	            break;
	        case "ScenePath":
	            Messenger.Broadcast("Ani_EnterScene", param);
	            _aniType = null;
	            if ( !AgentEnemy.IsPresetEnemy )
	            PauseWave();
	            break;
	        case "SceneVoid":
	            Messenger.Broadcast("Ani_EnterScene", param);
	            _aniType = null;
	            GameBeginTime = TimeManager.GameTime;
	            break;
        }
    }

    void OnSceneAniEnd(string msg, string param)
    {
    }

    public void OnSpecialEnemyAni(string msg, string param)
    {
        Messenger.Broadcast("Special_Enemy_Ani", param);
    }

    public void PauseWave()
    {
        // This flag is shared with the preset-enemy handlers, so a resume from either side clears
        // a pause set by the other.
        _canStopWave = true;
    }

    public void ResumeWave()
    {
        _canStopWave = false;
    }

    public void SetLevelTarget( int amount, WaveEvent victoryEvent )
    {
        // An amount of 0 or less gives the generic kill text. Events not listed here leave
        // LevelTarget unchanged.
        switch ( victoryEvent )
        {
        case WaveEvent.KillEnemiesCounted:
            LevelTarget = amount <= 0
                          ? Localization.Format( "game-victory-event-KillEnemiesCounted-0" )
                          : Localization.Format( "game-victory-event-KillEnemiesCounted-1",
                                                 amount);
            break;
        case WaveEvent.KillMarkedEnemiesCounted:
            LevelTarget = Localization.Format( "game-victory-event-KillMarkedEnemiesCounted",
                                               Localization.Format( "map-lbl-mission-" + 
                                                                    GetMarkedEnemyName() ) );
            break;
        case WaveEvent.TimeLimited:
            LevelTarget = Localization.Format( "game-victory-event-TimeLimited", amount );
            break;
        }
    }

    private string GetMarkedEnemyName()
    {
        var markedEnemyName = string.Empty;
        var waves = _wavesSettings.Waves;
        // Scans waves and spawns from last to first. The break exits only the inner loop, so
        // earlier waves overwrite the result. The result is the last marked entry's full ID in the
        // lowest-index wave that has one, or empty if none.
        for ( int i = waves.Length; i > 0; )
        {
            var spawns = waves[--i].Spawns;
            for ( int j = spawns.Length; j > 0; )
            {
                var waveSpawner = new WaveSpawner
                {
                    ToSpawnModel = spawns[--j],
                };

                if ( waveSpawner.ToSpawnModel.Mark != 1 )
                {
                    continue;
                }

                markedEnemyName = waveSpawner.ToSpawnModel.ID;
                break;
            }
        }
        return markedEnemyName;
    }

    private void UpdateWaveTip(string msg, string param)
    {
        // The total is taken from the first message that carries a positive count. Example: a
        // first param of "5" shows "1/5", and the next message shows "2/5".
        _waveTipIndex++;
        if (TotalWaveTipCount <= 0)
        {
            TotalWaveTipCount = Int32.Parse(param);
        }
        UITipsManager.Instance.WaveTips.SetProgressTips(_waveTipIndex + "/" + TotalWaveTipCount);
        UITipsManager.Instance.WaveTips.SetTips( CentralTips.Type.WaveTip, _waveTipIndex );
    }

    /// <summary>
    /// Number of wave tips shown so far; it starts at 0 for each instance.
    /// </summary>
    private int _waveTipIndex;
}

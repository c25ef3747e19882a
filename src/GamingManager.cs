using belranex.Actions;
using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// Runs a level: its state machine starts in play and goes to victory on "GameWin" and to defeat
/// when the player dies, or the last ally of a sniper level; it remembers the experience at the
/// start for the result page. The level's missions run from the start to the end of the game.
/// Pausing stops game time until Resume or the level's end.
/// </summary>
public class GamingManager : MonoBehaviour
{
    public static GamingManager Instance { get; private set; }

    public GamingUIManager UIManager;

    public SKStateMachine<GamingManager> StateMachine { get; private set; }

    public bool IsApplicationPause { get; private set; }

    public bool IsResumeResultPage { get; set; }

    public int OriginalExperience { get; private set; }

    void Awake()
    {
        Instance = this;
        GameManager.IsGameOver = false;
        OriginalExperience = DataCollector.Query(DataType.Exp).Value;
    }

    // Listeners added in Awake would be dropped when the level scene finishes loading.
    void Start()
    {
        Messenger.AddListener(GlobalKeys.GAME_WIN, Victory);
        Messenger.AddListener(GlobalKeys.GAME_PLAYER_DYING, Loose);
        Messenger.AddListener(GlobalKeys.GAME_ALLY_DYING, Loose);
        StateMachine = new SKStateMachine<GamingManager>(this, new GamingStateGaming());
        StateMachine.addState(new GamingStateMission());
        StateMachine.addState(new GamingStateVictory());
        StateMachine.addState(new GamingStateLoose());
        MissionManager.Instance.StartOneGame();
    }

    void Update()
    {
        StateMachine.update(TimeManager.DeltaTime(false));
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(GlobalKeys.GAME_WIN, Victory);
        Messenger.RemoveListener(GlobalKeys.GAME_PLAYER_DYING, Loose);
        Messenger.RemoveListener(GlobalKeys.GAME_ALLY_DYING, Loose);
        TimeManager.StopSlowTimeWithTag(this);
    }

    void OnApplicationPause(bool pause)
    {
        IsApplicationPause = pause;
        if (pause && StateMachine.currentState is GamingStateGaming)
        {
            Pause();
        }
    }

    public void Victory()
    {
        MissionManager.Instance.FinishOneGame();
        StateMachine.changeState<GamingStateVictory>();
    }

    public void Loose()
    {
        MissionManager.Instance.StopOneGame();
        StateMachine.changeState<GamingStateLoose>();
    }

    public void Pause()
    {
        TimeManager.StartSlowTimeWithTag(this, 0f, float.MaxValue);
        UIManager.UiStateMachine.changeState<GamingUIStatePause>();
    }

    public void Resume()
    {
        TimeManager.StopSlowTimeWithTag(this);
        UIManager.UiStateMachine.changeState<GamingUIStateGaming>();
    }

    /// <summary>
    /// Back to the menu scene, with game time running again.
    /// </summary>
    public void Menu()
    {
        TimeManager.StopSlowTimeWithTag(this);
        LoadManager.loadUI();
    }
}

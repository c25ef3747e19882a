using belranex.Actions;
using Prime31.StateKit;
using UnityEngine;

/// <summary>
/// Runs a level: its state machine starts in play and goes to victory on "GameWin" and to defeat
/// when the player dies, or the last ally of a sniper level; it remembers the experience at the
/// start for the result page.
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
        Messenger.AddListener(GlobalKeys.GAME_WIN, Victory);
        Messenger.AddListener(GlobalKeys.GAME_PLAYER_DYING, Loose);
        Messenger.AddListener(GlobalKeys.GAME_ALLY_DYING, Loose);
    }

    void Start()
    {
        StateMachine = new SKStateMachine<GamingManager>(this, new GamingStateGaming());
        StateMachine.addState(new GamingStateMission());
        StateMachine.addState(new GamingStateVictory());
        StateMachine.addState(new GamingStateLoose());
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
    }

    void OnApplicationPause(bool pause)
    {
        IsApplicationPause = pause;
    }

    public void Victory()
    {
        StateMachine.changeState<GamingStateVictory>();
    }

    public void Loose()
    {
        StateMachine.changeState<GamingStateLoose>();
    }

    /// <summary>
    /// Back to the menu scene.
    /// </summary>
    public void Menu()
    {
        LoadManager.loadUI();
    }
}

/*
 * Holds the gaming screen's canvas groups and controls, and runs a UI state machine over them.
 * Awake builds the machine starting in the gaming state and registers the pause, victory, loss and
 * mission states that the game states switch to. Update ticks the machine each frame with
 * TimeManager's delta time.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31.StateKit;

public class GamingUIManager : MonoBehaviour
{
	public const float TWEEN_FADE_DURATION = 0.3f;

	public CanvasGroup Gaming;
	public CanvasGroup Pause;
	public CanvasGroup Result;
	public GameObject WeaponButton;
	public Text Tips;

	public SKStateMachine<GamingUIManager> UiStateMachine { get; protected set; }

	//--------------------------------------
	// Public Methods
	//--------------------------------------

	// Sets up the state machine and initial state
	public void Awake ()
	{
		// changeState looks states up by type, so each UI state that a game state switches to must
		// be added here.
		UiStateMachine = new SKStateMachine<GamingUIManager> (this, new GamingUIStateGaming ());
		UiStateMachine.addState (new GamingUIStatePause ());
		UiStateMachine.addState (new GamingUIStateVictory ());
		UiStateMachine.addState (new GamingUIStateLoose ());
		UiStateMachine.addState(new GamingUIStateMission());
	}

	public void Update ()
	{
		this.UiStateMachine.update (TimeManager.DeltaTime (false));
	}
}

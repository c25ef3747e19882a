/*
 * On entry, switches the UI state machine to its gaming state, and does nothing per frame.
 */
using UnityEngine;
using Prime31.StateKit;

public class GamingStateGaming : SKState<GamingManager>
{
	public override void begin()
	{
		base.begin ();

		_context.UIManager.UiStateMachine.changeState<GamingUIStateGaming> ();

	}

	public override void update( float deltaTime )
	{

	}
}

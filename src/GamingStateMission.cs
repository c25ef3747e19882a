/*
 * On entry, switches the UI state machine to its mission state, and does nothing per frame.
 */
using UnityEngine;

using Prime31.StateKit;

public class GamingStateMission : SKState<GamingManager>
{
	public override void begin()
	{
		base.begin();

		_context.UIManager.UiStateMachine.changeState<GamingUIStateMission>();
	}

	public override void update(float deltaTime)
	{

	}
}

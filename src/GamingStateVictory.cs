/*
 * On entry to the victory state, PVP or Jidi sessions switch the UI to its victory state at once.
 * Otherwise, unless the result page is being resumed, the result screen is set to victory first.
 */
using UnityEngine;
using Prime31.StateKit;

public class GamingStateVictory : SKState<GamingManager>
{

	public override void begin()
	{
		base.begin ();
		// Jidi is detected here by a component on the manager's own object, while the loss state
		// checks JidiManager.Instance.
		if(_context.gameObject.GetComponent<PVPManager>() !=null || _context.gameObject.GetComponent<JidiManager>()!=null)
		{
			_context.UIManager.UiStateMachine.changeState<GamingUIStateVictory>();
		}
		else if(!GamingManager.Instance.IsResumeResultPage) {

			_context.UIManager.Result.GetComponent<GameResultController> ().SetResultType (GameResultDefine.Victory, () => {
				_context.UIManager.UiStateMachine.changeState<GamingUIStateVictory> ();
			});
		}
	}

	public override void update( float deltaTime )
	{

	}
}

/*
 * On entry to the loss state, PVP or Jidi sessions switch the UI to its loss state at once.
 * Otherwise, unless the result page is being resumed, the result screen is set to loss first.
 */
using UnityEngine;
using Prime31.StateKit;

public class GamingStateLoose : SKState<GamingManager>
{

	public override void begin()
	{
		base.begin ();

		if(_context.gameObject.GetComponent<PVPManager>() !=null || JidiManager.Instance!=null)
		{
			_context.UIManager.UiStateMachine.changeState<GamingUIStateLoose> ();
		}
		else if(!GamingManager.Instance.IsResumeResultPage) {

			// The UI switches only when the result controller runs this callback.
			_context.UIManager.Result.GetComponent<GameResultController> ().SetResultType (GameResultDefine.Loose, () => {
				_context.UIManager.UiStateMachine.changeState<GamingUIStateLoose> ();
			});
		}
	}

	public override void update( float deltaTime )
	{

	}
}

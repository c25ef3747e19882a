/*
 * Shows item tips in three slots, each made of a background image, a text and an indicator image,
 * and hides them all at once. Awake registers the first instance as the static singleton and
 * destroys the game object of any later one. It then makes every part fully transparent and caches
 * the DOTweenAnimation on each part. showItem makes one slot visible, replays that slot's three
 * tweens and sets localized text; hideTip makes every part transparent again.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemTipManager : MonoBehaviour {
	//const
	protected const float TIP_DURATION 	= 10f;
	protected       float TIP_Reset_Duration;
    
	public Image bgImage1, bgImage2, bgImage3;
    public Text tipText1, tipText2, tipText3;
	public Image indicatorImage1, indicatorImage2, indicatorImage3;

	protected static ItemTipManager m_Instance;
	public static ItemTipManager Intance
	{
		get{
			return m_Instance;
		}
	}

    // animation Image & Text.
	DG.Tweening.DOTweenAnimation imageTweener1, imageTweener2, imageTweener3, textTweener1, textTweener2, textTweener3;
	DG.Tweening.DOTweenAnimation indicatorTweener1, indicatorTweener2, indicatorTweener3;

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so a duplicate still runs the alpha
    /// and tween setup below.
    /// </summary>
    protected void Awake()
	{
		if(m_Instance == null)
			m_Instance = this;
		else
			Destroy (this.gameObject);

		//init alpha
		bgImage1.canvasRenderer.SetAlpha (0f);
		tipText1.canvasRenderer.SetAlpha (0f);

		bgImage2.canvasRenderer.SetAlpha (0f);
		tipText2.canvasRenderer.SetAlpha (0f);

		bgImage3.canvasRenderer.SetAlpha (0f);
		tipText3.canvasRenderer.SetAlpha (0f);

		indicatorImage1.canvasRenderer.SetAlpha (0f);
		indicatorImage2.canvasRenderer.SetAlpha (0f);
		indicatorImage3.canvasRenderer.SetAlpha (0f);

		// animation
		imageTweener1			= bgImage1.GetComponent<DG.Tweening.DOTweenAnimation>();
		textTweener1 			= tipText1.GetComponent<DG.Tweening.DOTweenAnimation>();

		imageTweener2			= bgImage2.GetComponent<DG.Tweening.DOTweenAnimation>();
		textTweener2 			= tipText2.GetComponent<DG.Tweening.DOTweenAnimation>();

		imageTweener3			= bgImage3.GetComponent<DG.Tweening.DOTweenAnimation>();
		textTweener3 			= tipText3.GetComponent<DG.Tweening.DOTweenAnimation> ();

		indicatorTweener1		= indicatorImage1.GetComponent<DG.Tweening.DOTweenAnimation>();
		indicatorTweener2		= indicatorImage2.GetComponent<DG.Tweening.DOTweenAnimation>();
		indicatorTweener3		= indicatorImage3.GetComponent<DG.Tweening.DOTweenAnimation> ();


	}



    /// <summary>
    /// Only positions 1, 2 and 3 do anything, and any other value leaves every tip unchanged.
    /// </summary>
    public void showItem(int position)
	{
		if (position == 1) {
			// Visibility is set through the CanvasRenderer alpha, so the parts stay active while
			// hidden.
			bgImage1.canvasRenderer.SetAlpha (1f);
			tipText1.canvasRenderer.SetAlpha (1f);

			indicatorImage1.canvasRenderer.SetAlpha (1f);

			//playanimation
			imageTweener1.DORestart (false);
			textTweener1.DORestart (false);
			indicatorTweener1.DORestart (false);
			imageTweener1.DOPlayById ("Item1TipImage");
			textTweener1.DOPlayById ("Item1TipText");
			indicatorTweener1.DOPlayById ("IndiTipImage1");
			//set text 
			tipText1.text = Localization.Get ("msg-item-help");
		} else if (position == 2) {
			bgImage2.canvasRenderer.SetAlpha (1f);
			tipText2.canvasRenderer.SetAlpha (1f);

			indicatorImage2.canvasRenderer.SetAlpha (1f);
			//playanimation
			imageTweener2.DORestart (false);
			textTweener2.DORestart (false);
			indicatorTweener2.DORestart (false);
			imageTweener2.DOPlayById ("Item2TipImage");
			textTweener2.DOPlayById ("Item2TipText");
			indicatorTweener2.DOPlayById ("IndiTipImage2");
			//set text 
			tipText2.text = Localization.Get ("msg-item-treatment");
		} else if (position == 3) {
			bgImage3.canvasRenderer.SetAlpha (1f);
			tipText3.canvasRenderer.SetAlpha (1f);

			indicatorImage3.canvasRenderer.SetAlpha (1f);
			//playanimation
			imageTweener3.DORestart (false);
			textTweener3.DORestart (false);
			indicatorTweener3.DORestart (false);
			imageTweener3.DOPlayById ("Item3TipImage");
			textTweener3.DOPlayById ("Item3TipText");
			indicatorTweener3.DOPlayById ("IndiTipImage3");
			//set text 
			tipText3.text = Localization.Get ("msg-item-help");
		}
	}
	/// <summary>
	/// Hides all three slots at once by setting alpha to 0, without stopping the tweens.
	/// </summary>
	public void hideTip()
	{
		bgImage1.canvasRenderer.SetAlpha (0f);
		tipText1.canvasRenderer.SetAlpha (0f);

		bgImage2.canvasRenderer.SetAlpha (0f);
		tipText2.canvasRenderer.SetAlpha (0f);

		bgImage3.canvasRenderer.SetAlpha (0f);
		tipText3.canvasRenderer.SetAlpha (0f);

		indicatorImage1.canvasRenderer.SetAlpha (0f);
		indicatorImage2.canvasRenderer.SetAlpha (0f);
		indicatorImage3.canvasRenderer.SetAlpha (0f);
	}
}

/*
 * Shows a shared countdown in a Text and makes its parent group visible only while the static
 * remaining time is above 0.001.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrenadeTipTime : MonoBehaviour
{
	Text timeText;

	static float restTime = 0;

	public static float RestTime
	{
		get
		{
			return restTime;
		}

		set
		{
			// A new value is taken when the timer is empty, otherwise only if it is lower; setting
			// 3 then 5 keeps 3.
			if (restTime < 0.001f)
			{
				restTime = value;
			}
			else if (value < restTime)
			{
				restTime = value;
			}

			if (canvasGroup != null)
				canvasGroup.alpha = (restTime < 0.001f ? 0 : 1);
		}
	}

	void Awake()
	{
		if (timeText == null)
			timeText = transform.GetComponent<Text>();

		if (canvasGroup == null)
		{
			canvasGroup = transform.parent.GetComponent<CanvasGroup>();
			canvasGroup.alpha = (GrenadeTipTime.restTime < 0.001f ? 0 : 1);
		}
	}

	static CanvasGroup canvasGroup = null;

	void Update()
	{

		if (timeText != null && GrenadeTipTime.restTime > 0.001f)
		{
			timeText.text = GrenadeTipTime.RestTime.ToString("F2");
		}
	}
}

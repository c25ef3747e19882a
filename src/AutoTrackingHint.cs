/*
 * Switches an enemy hint between a red active arrow and a yellow one, and disables its follower,
 * its arrow and itself once auto-tracking stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoTrackingHint : MonoBehaviour
{
	UIFollowEnemy follow;

	public Image arrow;

    bool isDisposed;

	// Use this for initialization
	void Awake()
	{
		follow = GetComponent<UIFollowEnemy>();

		Dispose();
	}

	public void Show()
	{
		isDisposed = false;

		arrow.color = Color.red;

        bool enable = true;
        follow.enabled = enable;
        arrow.enabled = enable;
        enabled = enable;
	}

	public void Hide()
	{
		arrow.color = Color.yellow;
	}

	public void Dispose()
	{
		bool enable = false;
        follow.enabled = enable;
        arrow.enabled = enable;
        enabled = enable;

		isDisposed = true;
	}

	// Update is called once per frame
	void Update()
	{
		if (AutoTrackingEnemy.IsRunning)
		{
			// While the mode runs, the arrow shows only when the follower reports the enemy
			// visible.
			arrow.enabled = follow.IsVisible;
		}
		else if (!isDisposed)
		{
			Dispose();
		}
	}
}

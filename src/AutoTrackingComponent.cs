/*
 * Adds an auto-tracking hint, taken from the spawned HUD icon, that callers can show or hide.
 */
using UnityEngine;

public class AutoTrackingComponent : EnemyPositionComponent
{
	AutoTrackingHint hint;

	protected override void OnSpawned()
	{
		base.OnSpawned();

		if (icon)
		{
			hint = icon.GetComponent<AutoTrackingHint>();
		}
	}

	protected override void OnDespawned()
	{
		base.OnDespawned();

		// Hiding first turns the hint back to yellow.
		if (hint)
		{
			hint.Hide();
		}
		hint = null;
	}

	public void ShowOrHide(bool show)
	{
		if (hint)
		{
			if (show)
			{
				hint.Show();
			}
			else
			{
				hint.Hide();
			}
		}
	}
}

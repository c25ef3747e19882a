/*
 * Toggles a manual lock: with none, it locks the body of the enemy nearest the view direction; a
 * body lock is released; a head lock becomes a body lock.
 */
using UnityEngine;
using PathologicalGames;

public class ManualTrackingEnemy : TrackEnemy
{
	public void Track()
	{
		switch (FPSCameraLockTarget.LockType)
		{
			case FPSCameraLockTarget.Type.Null:
				{
					FPSCameraLockTarget.Lock(TrackClosest(), FPSCameraLockTarget.Type.Body, false);
				}
				break;

			case FPSCameraLockTarget.Type.Body:
				{
					FPSCameraLockTarget.Unlock();
				}
				break;

			case FPSCameraLockTarget.Type.Head:
				{
					FPSCameraLockTarget.Unlock();
					FPSCameraLockTarget.Lock(TrackClosest(), FPSCameraLockTarget.Type.Body, false);
				}
				break;
		}
	}
}

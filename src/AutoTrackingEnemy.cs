/*
 * Runs a timed auto-tracking mode: Track starts slow motion and a duration-second window in which
 * the camera locks onto the head of a random valid enemy. The total timer calls end, which stops
 * the crosshair effect, the search timer and the slow motion; the search timer sets timeout
 * interval seconds after each lock. Update retargets when the target is missing, dead or no longer
 * locked, or once a shot has been fired after the timeout. Pause halts the timers, effect and slow
 * motion together.
 */
using UnityEngine;
using PathologicalGames;

public class AutoTrackingEnemy : TrackEnemy
{
	/// <summary>
	/// 未开镜准备时间
	/// </summary>
	private const float interval = 0.5f;

	private PCT total;
	private PCT search;

	public GameObject AutoTrackingCrosshair;
	ParticleSystem ps;

	/// <summary>
	/// 索敌时间
	/// </summary>
	public const float duration = 5f;

	/// <summary>
	/// 时缓时间
	/// </summary>
	private const float timeScale = 0.5f;

	private AgentEnemy target;
	private bool fired = false;
	private bool timeout = false;

	private bool isInfinite
	{
		get
		{
			return false;
		}
	}

	public static AutoTrackingEnemy Instance
	{
		get;
		private set;
	}

	bool isRunning
	{
		get
		{
			return total != null && total.Enabled && !total.Paused;
		}
	}

	public static bool IsRunning
	{
		get
		{
			return Instance && Instance.isRunning;
		}
	}

	public static bool IsTracking
	{
		get
		{
			return Instance && IsRunning && FPSCameraLockTarget.IsLocking;
		}
	}

	// Use this for initialization
	void Awake()
	{
		Instance = this;

		ps = AutoTrackingCrosshair.GetComponentInChildren<ParticleSystem>();
		psState(false);

		// Because isInfinite is false, the window lasts duration seconds, and end runs when it
		// expires.
		total =
			PersistentCoroutine.Timer(!isInfinite ? duration : float.MaxValue, end)
			.SetType(PCTType.Idle)
			.IgnoreTimeScale(false);

		search =
			PersistentCoroutine.Timer(interval, () => { timeout = true; })
			.SetType(PCTType.Idle)
			.IgnoreTimeScale(false);
	}

	public bool Track()
	{
		if (!FPSCameraLockTarget.IsLookAtAlly)
		{
			begin();

			return true;
		}

		return false;
	}

	public void OnFire()
	{
		if (isRunning)
		{
			fired = true;
            // Each shot fired while the mode runs calls AddAmmo on the active weapon.
            PlayerController.WeaponsCtrl.ActiveWeapon.AddAmmo();
		}
	}

	public void OnDead()
	{
		Pause(true);
	}

	public void OnRevive()
	{
		Pause(false);
	}

	void begin()
	{
		TimeManager.StartSlowTimeWithTag(this, timeScale, float.MaxValue);

		target = null;

		total.Restart();
		psState(true);
	}

	void end()
	{
		psState(false);

		search.Stop();
		target = null;

		TimeManager.StopSlowTimeWithTag(this);
	}

	void psState(bool play)
	{
		if (ps)
		{
			if (play)
			{
				AutoTrackingCrosshair.SetActive(true);
				ps.Play(true);
			}
			else
			{
				ps.Stop(true);
				AutoTrackingCrosshair.SetActive(false);
			}
		}
	}

	public void Pause(bool pause)
	{
		if (total.Enabled)
		{
			if (pause)
			{
				psState(false);
				total.Pause();
				search.Pause();

				TimeManager.StopSlowTimeWithTag(this);
			}
			else
			{
				TimeManager.StartSlowTimeWithTag(this, timeScale, float.MaxValue);
				search.Start();
				total.Start();

				psState(true);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (isRunning)
		{
			// Example: after a shot, fired is true, but a retarget waits until search sets timeout
			// 0.5 s after the last lock.
			if (!target || !target.IsAlive || ((fired && timeout) || !FPSCameraLockTarget.IsLocking))
			{
				DoTrackingEnemy();
			}

			if (isInfinite && AgentEnemy.AgentEnemies.Count <= 0)
			{
				end();
			}
		}
	}

	void DoTrackingEnemy()
	{
		if (DoSearchEnemy())
		{
			FPSCameraLockTarget.Lock(target, FPSCameraLockTarget.Type.Head, false);

			fired = timeout = false;

			search.Restart();
		}
	}

	bool DoSearchEnemy()
	{
		AgentEnemy enemy = TrackRandom(IsValidEnemy);
		// Returns false when the random pick is already the current target, so the same enemy is
		// not relocked and search keeps running.
		if (enemy && enemy != target)
		{
			if (target)
			{
				target.ShowAutoTrack(false);
			}

			target = enemy;
			target.ShowAutoTrack(true);

			return true;
		}

		return false;
	}
}

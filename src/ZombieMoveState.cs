/*
 * Zombie movement state: it plays a move sound on entry and re-checks arrival every fifth frame.
 * It chases a survivor target and, while near its destination, re-aims at the zombie's own move
 * target every 30 checks.
 */
using UnityEngine;
using com.lanbenex;
using Prime31.StateKit;

public class ZombieMoveState : AIMoveState
{
	Agent attackTarget;
	/// <summary>
	/// Counts the checks made near the destination.
	/// </summary>
	int count;

	public ZombieMoveState ()
	{
	}



	public override void onInitialized ()
	{
		base.onInitialized ();
	}
	
	public override void begin ()
	{
		base.begin ();
		GamingSoundController.Instance.PlayZombieMoveSound (_context.Transform);
	}


	public override void end ()
	{
		base.end ();
	}


	public override void reason ()
	{
		// 每5帧思考一次
		if (Time.frameCount % 5 == 0)
		{		
			// A set NextFrame skips one check round.
			if (NextFrame)
			{
				NextFrame = false;
			}
			else
			{
				if (CanCheckMoveCompleted && !Agent.pathPending && Agent.remainingDistance <= Agent.stoppingDistance)
				{
					CanCheckMoveCompleted = false;
					DoPathCompleted();
				}

				if (!this.IsPathCompleted)
				{
					if (_context is AgentEnemyZombie)
					{
						attackTarget = (_context as AgentEnemyZombie).CurrentAttackTarget;
						if (attackTarget is AgentSurvivor)
						{
							Agent.SetDestination (attackTarget.transform.position);
						}
						if (Agent.remainingDistance <= 2f * Agent.stoppingDistance)
						{
							// Because the reset is tested before the increment, it fires after 30
							// near-destination checks, which is about 150 frames at one check
							// every five frames.
							if (count == 30) {
								count = 0;
								Agent.SetDestination (_context.GetCurrentMoveTarget ());
							}
							count ++;
						}
					}
				}
			}
		}
	}



	public override void update (float deltaTime)
	{
	}
}

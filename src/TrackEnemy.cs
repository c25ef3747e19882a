/*
 * Picks a target from the global AgentEnemy registry: TrackClosest picks by smallest angle to the
 * camera's forward direction, and TrackRandom picks at random. Both keep only enemies the filter
 * accepts and return null if none pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class TrackEnemy : MonoBehaviour
{
	protected Transform fpsCamera;

	protected virtual void Start()
	{
		fpsCamera = Camera.main.transform;
	}

	static List<AgentEnemy> GetEnemies()
	{
		List<AgentEnemy> enemies = new List<AgentEnemy>();

		foreach (KeyValuePair<GameObject, AgentEnemy> pair in AgentEnemy.AgentEnemies)
		{
			enemies.Add(pair.Value);
		}
		return enemies;
	}

	protected bool IsValidEnemy(AgentEnemy enemy)
	{
		// An enemy is valid when it is alive, has ATC set, and no crosshair blocker lies between
		// the camera and its head.
		return enemy && enemy.IsAlive && enemy.ATC && !Physics.Linecast(fpsCamera.position, enemy.HeadPosition, Layer.Mask.CrosshairBlockers);
	}

	protected AgentEnemy TrackClosest()
	{
		AgentEnemy target = null;
		List<AgentEnemy> enemies = GetEnemies();
		if (enemies.Count > 0)
		{
			enemies.Sort((a, b) =>
			{
				float angleA = Vector3.Angle(fpsCamera.forward, a.BodyPosition - fpsCamera.position);
				float angleB = Vector3.Angle(fpsCamera.forward, b.BodyPosition - fpsCamera.position);
				return Comparer<float>.Default.Compare(angleA, angleB);
			});

			// Candidates are removed one at a time until one passes; an emptied list sets target
			// to null and ends the loop.
			do
			{
				target = null;
				if (enemies.Count == 0)
				{
					break;
				}

				target = enemies[0];
				enemies.Remove(target);
			}
			while (!IsValidEnemy(target));
		}

		return target;
	}

	public static AgentEnemy TrackRandom(System.Func<AgentEnemy, bool> isValidEnemyFunc)
	{
		AgentEnemy target = null;
		List<AgentEnemy> enemies = GetEnemies();
		if (enemies.Count > 0)
		{
			do
			{
				target = null;
				if (enemies.Count == 0)
				{
					break;
				}

				// Each failed pick is removed, so every enemy is tried at most once.
				target = ContainersUtils.GetRandomItem(enemies);
				enemies.Remove(target);
			}
			while (!isValidEnemyFunc(target));
		}

		return target;
	}
}

/*
 * Spawns a HUD icon from the POOL_UI_HUD pool when the enemy spawns and binds its follower to the
 * enemy. The icon goes back to the pool when the enemy despawns, dies or is deactivated.
 */
using UnityEngine;
using PathologicalGames;

//用于UI层显示传出卡方向
public class EnemyPositionComponent : MonoBehaviour
{
	public Transform iconPrefab;

	protected Transform icon;
	protected AgentEnemy enemy;

	protected virtual void Awake()
	{
		enemy = GetComponent<AgentEnemy>();
	}

	UIFollowEnemy follow;

	protected virtual void OnSpawned()
	{
		icon = PoolManager.Pools["POOL_UI_HUD"].Spawn(iconPrefab);
		if (icon)
		{
			icon.localScale = Vector3.one;

			follow = icon.GetComponent<UIFollowEnemy>();
			follow.Enemy = enemy;
			follow.ShowPoint();
		}
	}

	protected virtual void OnDespawned()
	{
		if (icon)
		{
			if (PoolManager.Pools["POOL_UI_HUD"].IsSpawned(icon))
			{
				PoolManager.Pools["POOL_UI_HUD"].Despawn(icon);
			}
			// Clearing icon here makes later Update calls skip this block instead of despawning
			// again.
			icon = null;

			follow.HidePoint();
			follow = null;
		}
	}

	protected virtual void Update()
	{
		if (enemy == null || !gameObject.activeSelf)
		{
			OnDespawned();
		}
		else if (enemy != null && !enemy.IsAlive)
		{
			OnDespawned();
		}
	}
}

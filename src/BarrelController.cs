/*
 * Rolls a barrel from the first to the last of its named enemy control points while spinning it
 * about its own z axis, and blows it up when a projectile strikes it. Start runs Init and then the
 * move and spin tweens only for objects whose name begins with "Barrel", so Points and MoveSpeed
 * must be set before Start. A projectile hit spawns a 1000-damage explosion credited to the
 * player, destroys the barrel and slows time; melee and range damage do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class BarrelController:MonoBehaviour,IHitZoneOwner
{
	public Explosion m_Explosion;

	public string[] Points                          { get; set;}

	public float    MoveSpeed                       { get; set;}

	private Vector3 _startPosition;

	private Vector3 _endPosition;

	private Tween   _moveTween;

	private Tween   _rotateTween;


	public bool IsValidHit (com.lanbenex.Agent attacker)
	{
		return attacker is AgentPlayer;
	}

	public void OnHitZoneMeleeDamage(HitZone zone, DamageData data)
	{

	}

	public void OnHitZoneProjectileHit(HitZone hitZone, Projectile proj, HitInfo hit)
	{
		Explosion effectObject = ProjectileEffectManager.Instance.GetExplosion(m_Explosion,transform.position,Quaternion.identity);
		if (effectObject != null) {
			effectObject.causer = AgentPlayer.Player;
			effectObject.damage = 1000;
		}

		// Unity defers the actual destruction to the end of the frame, so transform.name can still
		// be read below.
		GameObject.DestroyObject (gameObject);

		if (transform.name.StartsWith ("Barrel01")) {
			TimeManager.SlowTime (0.05f, 5,true);
		} else {
			TimeManager.SlowTime (0.1f, 3,true);
		}

	}

	public void OnHitZoneRangeDamage(HitZone zone, com.lanbenex.Agent attacker,
	                                 float damage, Vector3 impulse, float exploForce, Vector3 exploPosition, float exploRadius, 
	                                 string wpnId, E_DamageType wpnType)
	{

	}

	void Start()
	{
		if (transform.name.StartsWith ("Barrel")) {
			Init ();
			SetMoveTween ();
			SetRotateTween ();
		}
	}

	private void Init()
	{
		// Both ends sit 0.5 units above their control points, and Points needs at least one entry.
		_startPosition = LevelManager.Instance.GetEnemyControlPoint (Points[0]).transform.position+new Vector3(0,0.5f,0);
		_endPosition = LevelManager.Instance.GetEnemyControlPoint (Points[Points.Length-1]).transform.position+new Vector3(0,0.5f,0);
		transform.position = _startPosition;

		// Finds a horizontal direction perpendicular to the path and then faces the side toward
		// the player, falling back to world left or right if that direction comes out vertical.
		// Example: with the start 5 units in +x from the player the fallback is left, its angle to
		// (5,0,0) is 180, so forward stays left, toward the player.
		var normalDir = _startPosition - _endPosition;
		var targetDir = Vector3.forward;
		Vector3.OrthoNormalize(ref normalDir, ref targetDir);
		
		var fireDir = targetDir - Vector3.Project(targetDir, Vector3.up);
		var targetOffset = _startPosition - AgentPlayer.Player.transform.position;
		if (fireDir == Vector3.zero) {
			if(targetOffset.x > 0){
				fireDir = Vector3.left;
			}else{
				fireDir = Vector3.right;
			}
		}
		if (Vector3.Angle (fireDir, Vector3.ProjectOnPlane(targetOffset,Vector3.up)) < 90f) {
			transform.forward = -1*fireDir.normalized;
		}else{
			transform.forward = fireDir.normalized;
		}
	}

	private void SetMoveTween ()
	{
		// Speed-based, so MoveSpeed is units per second rather than a duration; the barrel is
		// destroyed when it arrives.
		_moveTween = transform.DOMove (_endPosition, MoveSpeed)
			.SetSpeedBased (true)
			.SetEase (Ease.OutSine)
			.SetAutoKill (true)
				.OnComplete(delegate() { GameObject.DestroyObject(gameObject); });
	}

	private void SetRotateTween ()
	{
		var endValue = transform.eulerAngles;
		endValue.z += 360;
		// FastBeyond360 makes each loop a full turn instead of treating z+360 as no change, at 360
		// degrees per second.
		_rotateTween = transform.DORotate (endValue, 360,RotateMode.FastBeyond360)
			.SetSpeedBased (true)
			.SetEase (Ease.Linear)
			.SetLoops (1000)
			.SetAutoKill (true);
	}
}

using PathologicalGames;
using UnityEngine;

/// <summary>
/// A gun: its setting is the gun model it was made from; its model is spawned under the given
/// transform, and once placed gives the weapon its fire point and effects. Its shots fly from the
/// fire point.
/// </summary>
public class WeaponFirearm : WeaponBase
{
    /// <summary>
    /// The shot that the gun fires, from the bullet pool.
    /// </summary>
    public Projectile Projectile;

    float _nextFireTime;

    public GunModel FirearmSetting { get; private set; }

    /// <summary>
    /// Rounds left in the magazine.
    /// </summary>
    public int Ammo { get; private set; }

    public override WeaponSetting WeaponSetting
    {
        get { return FirearmSetting.Setting; }
    }

    public override void InitWeapon(GunModel setting, Transform spawnTransform, bool isPlayer = false)
    {
        FirearmSetting = setting;
        Ammo = setting.Ammo;
        StartCoroutine(SpawnAndLoad(spawnTransform));
    }

    System.Collections.IEnumerator SpawnAndLoad(Transform spawnTransform)
    {
        yield return StartCoroutine(SpawnWeapon(spawnTransform));
        if (IsReady)
        {
            Loaded();
        }
    }

    public override void Loaded()
    {
        var model = WeaponModel.GetComponent<WeaponModel>();
        if (model)
        {
            FirePoint = model.FirePoint;
            WeaponEffect = model.WeaponEffect;
        }
    }

    public void AddAmmo()
    {
        Ammo++;
    }

    /// <summary>
    /// The player's shot: at the locked target, else straight ahead of the camera.
    /// </summary>
    public override void Fire()
    {
        var view = Camera.main.transform;
        Fire(FPSCameraLockTarget.IsLocking ? FPSCameraLockTarget.LockPosition : view.position + view.forward * Projectile.Range);
    }

    /// <summary>
    /// A shot at dest, at most one each FireInterval while the magazine holds rounds; an empty
    /// magazine is full again after the gun's reload time.
    /// </summary>
    public override void Fire(Vector3 dest)
    {
        if (Ammo <= 0 || TimeManager.GameTime < _nextFireTime)
        {
            return;
        }
        Ammo--;
        _nextFireTime = TimeManager.GameTime + WeaponSetting.FireInterval;
        if (WeaponEffect)
        {
            WeaponEffect.ShowFlare(true);
        }
        var origin = FirePoint ? FirePoint.position : transform.position;
        var shot = PoolManager.Pools[GlobalKeys.POOL_SIMPLE_BULLETS].Spawn(Projectile.transform, origin, Quaternion.LookRotation(dest - origin)).GetComponent<Projectile>();
        shot.Causer = GetComponentInParent<com.lanbenex.Agent>();
        if (shot.Causer is AgentPlayer)
        {
            DataCollector.Collect(DataType.ShotsFired, 1, DataOperate.Add);
        }
        shot.Damage = GetComponentInParent<WeaponController>().Damage(FirearmSetting);
        shot.WeaponId = FirearmSetting.ID;
        if (Ammo == 0)
        {
            Invoke("Reload", FirearmSetting.CurrentReloadDuration);
        }
    }

    void Reload()
    {
        Ammo = FirearmSetting.Ammo;
    }

    public override void StartForceFire(Vector3 dest)
    {
        Fire(dest);
    }

    public override void StopForceFire()
    {
        if (WeaponEffect)
        {
            WeaponEffect.ShowFlare(false);
        }
    }
}

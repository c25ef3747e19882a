using UnityEngine;

/// <summary>
/// A gun: its setting is the gun model it was made from; its model is spawned under the given
/// transform, and once placed gives the weapon its fire point and effects.
/// </summary>
public class WeaponFirearm : WeaponBase
{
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

    public override void Fire()
    {
        throw new System.NotImplementedException();
    }

    public override void Fire(Vector3 dest)
    {
        throw new System.NotImplementedException();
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

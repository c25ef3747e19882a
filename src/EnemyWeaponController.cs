using System.Collections.Generic;

/// <summary>
/// An enemy's weapons; a change plays the change-weapon animation, whose behaviour marks it here.
/// In a base battle a gun does the damage handed over for its id.
/// </summary>
public class EnemyWeaponController : WeaponController
{
    public bool IsChangeWeaponAnimationState { get; set; }

    protected virtual Dictionary<string, float> Damages
    {
        get { return null; }
    }

    public override float Damage(GunModel gun)
    {
        float damage;
        return Damages != null && Damages.TryGetValue(gun.ID, out damage) ? damage : base.Damage(gun);
    }

    public override void ChangeWeapon(int index)
    {
        var animator = GetComponent<UnityEngine.Animator>();
        if (animator && Weapons.Length > 0)
        {
            // The change starts at once, while its behaviour still reads the weapon changed from.
            animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_CHANGE_WEAPON);
            animator.Update(0f);
        }
        base.ChangeWeapon(index);
    }
}

/// <summary>
/// An enemy's weapons; a change plays the change-weapon animation, whose behaviour marks it here.
/// </summary>
public class EnemyWeaponController : WeaponController
{
    public bool IsChangeWeaponAnimationState { get; set; }

    public override void ChangeWeapon(int index)
    {
        var animator = GetComponent<UnityEngine.Animator>();
        if (animator)
        {
            animator.SetTrigger(GlobalKeys.ANIMATOR_HASH_CHANGE_WEAPON);
        }
        base.ChangeWeapon(index);
    }
}

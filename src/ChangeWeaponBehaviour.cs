/*
 * Drives an enemy's weapon-change animator state. On entering, it clears the cast and shoot attack
 * bools and marks the EnemyWeaponController as changing weapons. It also looks up the firearm name
 * of the next weapon. Once the change-weapon progress parameter passes 0.9, it raises cast attack
 * for names beginning with "Grenade" and shoot attack for any other name, once per entry. On
 * exiting, it clears the changing flag.
 */
using UnityEngine;

public class ChangeWeaponBehaviour : StateMachineBehaviour
{
    EnemyWeaponController weaponController;
    int nextWeaponIndex;
    string nextWeaponName;
    private float progress;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        

        animator.SetBool(GlobalKeys.ANIMATOR_HASH_CAST_ATTACK, false);
        animator.SetBool(GlobalKeys.ANIMATOR_HASH_SHOOT_ATTACK, false);

        weaponController = animator.GetComponent<EnemyWeaponController>();

        if (weaponController)
        {
            weaponController.IsChangeWeaponAnimationState = true;

            nextWeaponIndex = weaponController.CurrentWeaponIndex + 1;
            // The modulo wraps the index: with 3 weapons and current index 2, 3 % 3 gives 0, the
            // first weapon.
            nextWeaponName = ((WeaponFirearm)weaponController.Weapons[nextWeaponIndex % weaponController.Weapons.Length].Weapon).FirearmSetting.PName;
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        progress = animator.GetFloat(GlobalKeys.ANIMATOR_HASH_CHANGE_WEAPON_PROGRESS);

        if (progress > 0.9f && !string.IsNullOrEmpty(nextWeaponName))
        {

            if (nextWeaponName.StartsWith("Grenade"))
            {
                animator.SetBool(GlobalKeys.ANIMATOR_HASH_CAST_ATTACK, true);
            }
            else
            {
                animator.SetBool(GlobalKeys.ANIMATOR_HASH_SHOOT_ATTACK, true);
            }
            
            // Emptying the name stops the attack bool from being set again in later frames of this
            // state.
            nextWeaponName = string.Empty;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(weaponController)
        {
            weaponController.IsChangeWeaponAnimationState = false;
        }
    }

}

/*
 * Aims a helicopter's weapon rig at the target in two tweened turns before it fires. The first
 * turn is yaw only; the second adds pitch, and only when it completes does EndRotate open fire.
 * Both turns rotate the weapon controller's own transform, so every weapon shares one aim and
 * later weapons fire without turning again. Tween speeds follow TimeManager.TimeScale through a
 * callback that begin subscribes and end removes.
 */
using DG.Tweening;
using com.lanbenex;
using UnityEngine;

public class EnemyHelicopterAttackState : EnemyAttackState
{
    #region Utility
    Vector3 targetPosition;
    Vector3 direction;
    Quaternion rotation;
    /// <summary>
    /// False from begin until the second turn completes; while false, update only starts turns.
    /// </summary>
    bool isRotatedToTarget;
    #endregion

    EnemyWarGearWeaponController _etwc;

    #region TimeScale
    Tween horizontalTween;
    Tween verticalTween;
    #endregion

    #region Para
    /// <summary>
    /// With SetSpeedBased this is a rate in degrees per second, not a duration, so a 90° turn takes
    /// 3 seconds at time scale 1.
    /// </summary>
    float weaponRotateSpeed = 30f;
    #endregion

    #region Override
    public override void onInitialized()
    {
        base.onInitialized();

        if (_ewc != null)
            _etwc = _ewc as EnemyWarGearWeaponController;
    }

    public override void begin()
    {
        base.begin();
        isRotatedToTarget = false;

        // Applies the current scale before subscribing, because the callback only runs on later
        // changes.
        OnTimeScaleChange();
        TimeManager.Callback += OnTimeScaleChange;
    }

    public override void end()
    {
        base.end();

        // The turns stop with the state, so their callbacks do not aim a later attack.
        if (horizontalTween != null)
            horizontalTween.Kill();
        if (verticalTween != null)
            verticalTween.Kill();

        TimeManager.Callback -= OnTimeScaleChange;
    }
    #endregion

    #region OnTimeScaleChange
    void OnTimeScaleChange()
    {
        if (horizontalTween != null && horizontalTween.IsActive())
            horizontalTween.timeScale = TimeManager.TimeScale;
        if (verticalTween != null && verticalTween.IsActive())
            verticalTween.timeScale = TimeManager.TimeScale;
    }
    #endregion

    public override void update(float deltaTime)
    {
        // A lost target or body point ends the state at once, as in the base state.
        if (CurrentAttackTarget == null || CurrentAttackTarget.BodyPoint == null)
        {
            CanExit = true;
            ExitTime = 0f;
        }

        if (CanExit)
        {
            PrepareToExitThisStatus(deltaTime);
        }
        else
        {
            // Refreshed every update, including while the turns play, so VerticalRotate aims at
            // the latest body position.
            targetPosition = CurrentAttackTarget.BodyPoint.position;

            if (NextAllowedFireTime < TimeManager.GameTime)
            {
                if (!isRotatedToTarget)
                {
                    // Starts a new turn only when neither tween is playing; while they run, update
                    // does nothing else.
                    if ((horizontalTween == null || !horizontalTween.IsPlaying()) && (verticalTween == null || !verticalTween.IsPlaying()))
                    {
                        HorizontalRotate();
                    }
                }
                else if (AttackCount < _ewc.CurrentAttackCount())
                {
                    _context.AiComponet.StartForceFire(targetPosition);
                    // Adds to the previous fire time instead of the current time, which keeps a
                    // fixed rhythm from the end of aiming. Ready at 10.0 with frequency 0.5, the
                    // shots come on the first updates after 10.0, 10.5 and 11.0.
                    NextAllowedFireTime += _context.AiComponet.AISetting.CurrentAttackFrequency;
                    ++AttackCount;
                }
                else if (_etwc.IsLastWeapon())
                {
                    _etwc.ChangeWeapon();
                    CanExit = true;
                }
                else
                {
                    _etwc.ChangeWeapon();
                    AttackCount = 0;
                    // isRotatedToTarget stays true because the shared rig is already aimed, so the
                    // next weapon may fire on the following update.
                    NextAllowedFireTime = TimeManager.GameTime;
                }
            }
        }
    }

    void HorizontalRotate()
    {
        if (_etwc != null)
        {
            direction = targetPosition - _etwc.transform.position;
            // Zeroing y keeps only the heading, so this first turn is a pure yaw.
            rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));

            // Completing the yaw turn chains straight into VerticalRotate. OnKill clears the field
            // so that the null checks in update and OnTimeScaleChange stop seeing the tween.
            horizontalTween = _etwc.transform
                                    .DORotate(rotation.eulerAngles, weaponRotateSpeed)
                                    .SetSpeedBased()
                                    .OnComplete(VerticalRotate)
                                    .OnKill(()=> { horizontalTween = null; });
            // New tweens take the scale here, since OnTimeScaleChange only adjusts tweens that
            // already exist when the scale changes.
            horizontalTween.timeScale = TimeManager.TimeScale;
        }
    }

    void VerticalRotate()
    {
        direction = targetPosition - _etwc.transform.position;
        // The direction is measured again from the rig's position after the yaw turn, and the full
        // LookRotation adds the pitch.
        rotation = Quaternion.LookRotation(direction);

        verticalTween = _etwc.transform
                                    .DORotate(rotation.eulerAngles, weaponRotateSpeed)
                                    .SetSpeedBased()
                                    .OnComplete(EndRotate)
                                    .OnKill(() => { verticalTween = null; });
        verticalTween.timeScale = TimeManager.TimeScale;
    }


    void EndRotate()
    {
        isRotatedToTarget = true;
        // Opens the fire gate on the next update.
        NextAllowedFireTime = TimeManager.GameTime;
    }
}

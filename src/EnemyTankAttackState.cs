/*
 * Aims a tank's weapons at the target before firing, using tweened turns. A yaw turn moves either
 * the pedestal or the weapon itself, then a pitch turn moves the weapon, and EndRotate opens fire.
 * After each weapon uses its quota, that weapon turns back to its facing from before the pitch
 * turn. The next weapon then aims again, and the last weapon ends the attack. Tween speeds follow
 * TimeManager.TimeScale through a callback that begin subscribes and end removes.
 */
using DG.Tweening;
using com.lanbenex;
using UnityEngine;

public class EnemyTankAttackState : EnemyAttackState
{
    #region Utility
    Vector3 targetPosition;
    Vector3 direction;
    Quaternion rotation;
    bool isRotatedToTarget;
    #endregion

    EnemyWarGearWeaponController _etwc;

    #region TimeScale
    Tween horizontalTween;
    Tween verticalTween;
    Tween resetTween;
    #endregion

    #region Para
    /// <summary>
    /// Degrees per second for each weapon, indexed by CurrentWeaponIndex, so only indices 0 and 1
    /// have a speed.
    /// </summary>
    float[] weaponRotateSpeed = new float[] { 40f, 80f };
    #endregion

    #region  Variable
    /// <summary>
    /// The transform that the yaw turn moves; it is kept between turns, so a weapon name matching
    /// neither prefix reuses the previous one.
    /// </summary>
    Transform rotateTransform;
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
        if (resetTween != null && resetTween.IsActive())
            resetTween.timeScale = TimeManager.TimeScale;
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
            targetPosition = CurrentAttackTarget.BodyPoint.position;

            if (NextAllowedFireTime < TimeManager.GameTime)
            {
                if (!isRotatedToTarget)
                {
                    // A turn starts only when neither tween is playing; while they run, update
                    // does nothing else.
                    if ((horizontalTween == null || !horizontalTween.IsPlaying()) && (verticalTween == null || !verticalTween.IsPlaying()))
                    {
                        HorizontalRotate();
                    }
                }
                else if (AttackCount < _ewc.CurrentAttackCount())
                {
                    _context.AiComponet.StartForceFire(targetPosition);
                    // Adds to the previous fire time, so shots keep a fixed rhythm from the moment
                    // aiming ended.
                    NextAllowedFireTime += _context.AiComponet.AISetting.CurrentAttackFrequency;
                    ++AttackCount;
                }
                else
                {
                    _context.AiComponet.StopForceFire();
                    // direction holds the weapon's forward from before VerticalRotate, so this
                    // rotation turns the weapon that fired back to its earlier facing.
                    rotation = Quaternion.LookRotation(direction);
                    if (_etwc.IsLastWeapon())
                    {
                        // The reset is built before ChangeWeapon so that it moves the weapon that
                        // just fired, at that weapon's speed.
                        resetTween = _etwc.CurrentWeaponTransform()
                                        .DORotate(rotation.eulerAngles, weaponRotateSpeed[_etwc.CurrentWeaponIndex])
                                        .SetSpeedBased()
                                        .OnKill(() => { resetTween = null; });
                        resetTween.timeScale = TimeManager.TimeScale;
                        _etwc.ChangeWeapon();
                        CanExit = true;
                    }
                    else
                    {
                        resetTween = _etwc.CurrentWeaponTransform()
                                       .DORotate(rotation.eulerAngles, weaponRotateSpeed[_etwc.CurrentWeaponIndex])
                                       .SetSpeedBased()
                                       .OnKill(() => { resetTween = null; }); 
                        resetTween.timeScale = TimeManager.TimeScale;
                        _etwc.ChangeWeapon();
                        AttackCount = 0;
                        // Each weapon turns on its own, so the next weapon must aim again before
                        // it fires.
                        isRotatedToTarget = false;
                        NextAllowedFireTime = TimeManager.GameTime;
                    }
                }
            }
        }
    }

    void HorizontalRotate()
    {
        if (_etwc != null)
        {
            // Primary weapons take their yaw through the pedestal; secondary weapons yaw their own
            // transform.
            if (_etwc.CurrentWeaponTransform().name.StartsWith("Primary"))
            {
                rotateTransform = _etwc.PedestalTransform();
            }
            else if(_etwc.CurrentWeaponTransform().name.StartsWith("Secondary"))
            {
                rotateTransform = _etwc.CurrentWeaponTransform();
            }

            direction = targetPosition - rotateTransform.position;
            // Zeroing y keeps only the heading, so this first turn is a pure yaw.
            rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));

            horizontalTween = rotateTransform
                                    .DORotate(rotation.eulerAngles, weaponRotateSpeed[_etwc.CurrentWeaponIndex])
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
        direction = targetPosition - _etwc.CurrentWeaponTransform().position;
        rotation = Quaternion.LookRotation(direction);

        // Overwritten after the aim rotation has been computed, to record the weapon's pre-turn
        // facing for the reset in update.
        direction = _etwc.CurrentWeaponTransform().forward;

        verticalTween = _etwc.CurrentWeaponTransform()
                                    .DORotate(rotation.eulerAngles, weaponRotateSpeed[_etwc.CurrentWeaponIndex])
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

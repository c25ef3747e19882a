/*
 * Keeps one camera lock on an AI agent in static fields, shared by every caller, so other code can
 * read whether a body or head point is locked and where that point is. Lock and Unlock change that
 * state and broadcast "LockTarget". LookAtAlly locks an ally without the lock icon, pauses auto
 * tracking and hides the gaming UI, and only a forced Unlock undoes that. A component instance
 * subscribes to player state changes and enemy deaths in Awake and clears any leftover lock in
 * Start.
 */
using UnityEngine;
using System;

public class FPSCameraLockTarget : MonoBehaviour {

    // 锁定目标类型。
    public enum Type {
        Null, // 无。
        Body, // 身体。
        Head  // 头。
    }

    /// <summary>
    /// Static, so all instances and static callers share one lock; it is replaced by Lock and
    /// cleared by Unlock.
    /// </summary>
    private static AgentAI _lockTarget; // 锁定目标。
    private static Type _lockType; // 锁定目标类型。
    private static bool _showLockImage; // 是否显示锁定图标。

    /// <summary>
    /// Assigned only through the private IsLookAtAlly setter, so each change is also broadcast.
    /// </summary>
    private static bool _isLookAtAlly; // 主角身前是否是队友。

    #region Properties
    /// <summary>
    /// 锁定目标类型。
    /// </summary>
    public static Type LockType {
        get {
            // A target that has died or been destroyed reports Null here, even before Unlock
            // clears the fields.
            if (_lockType != Type.Null 
                && _lockTarget != null
                && _lockTarget.IsAlive) {
                return _lockType;
            }
            return Type.Null;
        }
    }

    /// <summary>
    /// 锁定目标位置。
    /// </summary>
    public static Vector3 LockPosition {
        get {
            // Reads the raw fields without LockType's alive check, so whenever the type is Body or
            // Head a target must be set; callers can check IsLocking first.
            switch (_lockType) {
                case Type.Body:
                    return _lockTarget.BodyPosition;
                case Type.Head:
                    return _lockTarget.HeadPosition;
                default:
                    return Vector3.zero;
            }
        }
    }

    /// <summary>
    /// 是否显示锁定图标。
    /// </summary>
    public static bool ShowLockImage {
        get {
            // Uses the raw type rather than LockType, so the icon flag can stay true for a dead
            // target until Unlock runs.
            return _lockType != Type.Null && _showLockImage;
        }
    }

    /// <summary>
    /// 当前主角是否正在锁定目标。
    /// </summary>
    public static bool IsLocking {
        get {
            return !(LockType == Type.Null);
        }
    }

    /// <summary>
    /// 主角身前是否是队友。
    /// </summary>
    public static bool IsLookAtAlly {
        get {
            return _isLookAtAlly;
        }
        private set {
            _isLookAtAlly = value;
            // Every assignment broadcasts, even an unchanged value; the callers in this class
            // assign only after checking the current value.
            Messenger.Broadcast("OnLookAtSomeone", value); // 消息。
        }
    }
    #endregion

    void Awake() {
        // Instance handlers on static events; OnDestroy removes them so the events stop calling
        // this object.
        PlayerStateMonitor.OnPlayerStateChanged += OnPlayerStateChanged; // 监听主角状态改变。
        AgentEnemy.OnEnemyDead += OnEnemyDead; // 监听敌人死亡。
    }

    void OnDestroy() {
        PlayerStateMonitor.OnPlayerStateChanged -= OnPlayerStateChanged;
        AgentEnemy.OnEnemyDead -= OnEnemyDead;
    }

    void Start() {
        // Forced, so a leftover ally lock in the static state is also cleared and tracking and the
        // UI come back.
        Unlock(true); // 解锁当前锁定目标。
    }

    #region Static Methods
    /// <summary>
    /// 锁定一个对象。
    /// </summary>
    /// <param name="target">目标对象。</param>
    /// <param name="type">锁定类型。</param>
    /// <returns>锁定状况：是否锁定成功。</returns>
    public static bool Lock(AgentAI target, Type type = Type.Body, bool noLockImage = false) {
        // A target that converts to false fails with no state change and no message.
        if (!target) {
            return false; // 目标为空。
        }

        // Overwrites any previous lock without an unlock message, so listeners get LockTarget true
        // again.
        _lockTarget = target;
        _lockType = type;
        _showLockImage = !noLockImage;

        Messenger.Broadcast("LockTarget", true); // 消息：锁定目标。

        return true;
    }

    /// <summary>
    /// 解锁当前锁定目标。
    /// </summary>
    /// <param name="force">是否强制解锁（即无条件解锁。如不强制解锁，主角身前仍然是队友，则仍会锁定）。</param>
    public static void Unlock(bool force = false) {
        // While an ally is in front, only a forced unlock goes on.
        if (!force && IsLookAtAlly) {
            return; // 不允许解锁。
        }

        // Undoes LookAtAlly: clear the flag, resume auto tracking, show the gaming UI.
        if (IsLookAtAlly) {
            IsLookAtAlly = false;
            AutoTrackingEnemy.Instance.Pause(false);
            SetGamingUi(true);
        }

        // A destroyed target is unlocked too.
        if (_lockTarget || _lockType != Type.Null) {
            // The unlock message goes out only if something was locked, so repeated Unlock calls
            // broadcast it once.
            _lockTarget = null;
            _lockType = Type.Null;

            Messenger.Broadcast("LockTarget", false); // 消息：解锁目标。
        }
    }

    /// <summary>
    /// 主角身前发现了他的队友。
    /// </summary>
    /// <param name="ally">他的队友。</param>
    public static void LookAtAlly(AgentAlly ally) {
        if (IsLookAtAlly) {
            return;
        }
        // Ally locks hide the icon; if the ally converts to false, nothing else changes.
        if (!Lock(ally, noLockImage: true)) {
            return;
        }
        AutoTrackingEnemy.Instance.Pause(true);
        // From here on, non-forced Unlock calls such as those from OnPlayerStateChanged return
        // early.
        IsLookAtAlly = true;
        SetGamingUi(false);
    }
    #endregion

    #region Methods
    /// <summary>
    /// 主角状态改变后解锁原身体或头部锁定目标。
    /// </summary>
    void OnPlayerStateChanged(PlayerState previous) {
        // 主角不再站立时解除身体锁定。
        if (PlayerController.PlayerState != PlayerState.StandUp 
            && _lockType == Type.Body) {
            // Non-forced, so an ally lock survives leaving the standing state.
            Unlock();
        }

        // 主角下蹲站起后自动吸附到头部。
        if (previous == PlayerState.Crouch) {
            if (PlayerController.PlayerState == PlayerState.StandUp) {
                // Example: Crouch to StandUp skips the body check and locks the head of
                // ClosestTarget; if that is null, Lock returns false.
                Lock(UGuiCrossHair.ClosestTarget, Type.Head);
            }
        } else if (_lockType == Type.Head) {
            // Any change not from Crouch drops a head lock, e.g. StandUp to Crouch right after the
            // automatic head lock.
            Unlock();
        }
    }

    /// <summary>
    /// 敌人死亡后，当敌人为锁定目标则解除锁定。
    /// </summary>
    void OnEnemyDead(AgentEnemy enemy) {
        // Forced, so the release also happens while the ally flag is set, and it ends ally mode
        // too.
        if (enemy == _lockTarget) {
            Unlock(true); // 强制解锁。
        }
    }
    #endregion
    /// <summary>
    /// 设置主角UI。
    /// </summary>
    /// <param name="isShow">是否显示。</param>
    public static void SetGamingUi(bool isShow) {
        // If any link in the manager chain is missing, nothing changes.
        if (!GamingManager.Instance
            || !GamingManager.Instance.UIManager
            || !GamingManager.Instance.UIManager.Gaming) {
            return;
        }
        // Hides by alpha and raycast blocking, so the UI stays active but lets input pass through
        // while hidden.
        GamingManager.Instance.UIManager.Gaming.alpha = isShow ? 1 : 0;
        GamingManager.Instance.UIManager.Gaming.blocksRaycasts = isShow;
    }
}

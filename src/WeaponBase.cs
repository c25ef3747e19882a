/*
 * Abstract base for weapon components that loads a weapon prefab asynchronously, attaches the
 * spawned model under a given parent, and shows or hides that model as the component is enabled or
 * disabled. Subclasses supply WeaponSetting, whose PrefabPath drives loading, plus firing and
 * initialization. SpawnWeapon runs as a coroutine, and IsReady stays false from its start until
 * the model is spawned, parented, reset and given the parent's layer, so callers can poll IsReady
 * to wait for it.
 */
using PathologicalGames;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public abstract class WeaponBase : MonoBehaviour, IWeaponHandler
{
    public UnityEngine.Transform WeaponModel { get; protected set; }

    public UnityEngine.Transform  Transform    { get; protected set; }
    
    public UnityEngine.GameObject GameObject { get; protected set; }
    
    protected bool    m_CanFire;
    public    virtual bool CanFire
    {
        get { return m_CanFire; }
        set { m_CanFire = value; }
    }

    private bool _isReady;
    public bool IsReady
    {
        get { return _isReady; }
    }

    /// <summary>
    /// Has to be overridden!
    /// </summary>
    public abstract WeaponSetting WeaponSetting { get; }
    public abstract void          Fire();
    public abstract void          Fire(Vector3 dest);
    public abstract void          StartForceFire(Vector3 dest);
    public abstract void          StopForceFire();
    
    public UnityEngine.Transform FirePoint    { get; protected set; }
    public WeaponEffectBase      WeaponEffect { get; protected set; }

    public virtual void Awake()
    {
        // Caches the component's own transform and game object once so the public properties can
        // return them.
        Transform = transform;
        GameObject = gameObject;
    }

    public virtual void OnEnable()
    {
        // WeaponModel is set only after SpawnWeapon succeeds, so enabling or disabling before then
        // has no model to toggle.
        if (WeaponModel != null)
        {
            WeaponModel.gameObject.SetActive(true);
        }
    }

    public virtual void OnDisable()
    {
        if (WeaponModel != null)
        {
            WeaponModel.gameObject.SetActive(false);
        }
    }
    
    ///创建武器模型
    public virtual IEnumerator SpawnWeapon(UnityEngine.Transform parent)
    {
        _isReady = false;
        Transform prefab = null;
        // Each pass asks for the prefab again, returning the pending request to the coroutine
        // until it completes; a null request with no prefab ends the loop, so it never spins
        // without yielding.
        while(prefab == null)
        {
            ResourceRequest request;
            prefab = ResourceManager.LoadAsync<UnityEngine.Transform>(WeaponSetting.PrefabPath, out request);
            if(prefab != null)
            {
                break;
            }
            else if(request == null)
            {
                break;
            }
            else
            {
                yield return request;
            }
        }
        if (prefab != null)
        {
            // Any earlier model goes back to the pool first, so calling SpawnWeapon again replaces
            // the model.
            if (WeaponModel != null)
            {
                PoolManager.Pools["POOL_WILL_DESTROY"].Despawn(WeaponModel);
            }
            WeaponModel = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn(prefab);
            yield return null;
            WeaponModel.SetParent(parent);
            // Resetting local position, rotation and scale makes the model sit exactly on the
            // parent.
            WeaponModel.localPosition = Vector3.zero;
            WeaponModel.localRotation = Quaternion.identity;
            WeaponModel.localScale = Vector3.one;
            Layer.Set(WeaponModel.gameObject, parent.gameObject.layer, true);
            _isReady = true;
        }
        else
        {
            // Reached when loading gave neither a prefab nor a request; IsReady stays false.
            DEBUG.LogError(string.Format("Empty weapon resource path {0}!", WeaponSetting.PrefabPath), null);
        }
    }

    
    public abstract void InitWeapon(GunModel setting, UnityEngine.Transform spawnTransform, bool isPlayer = false);
    public abstract void Loaded();
}

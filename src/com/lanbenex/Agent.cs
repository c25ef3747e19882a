/*
 * Keeps a character's health and turns hits into damage. Each hit-zone callback multiplies the raw
 * damage by the zone's DamageModifier and passes it, with the zone's body part, to TakeDamage.
 * TakeDamage lowers CurrentHP with a floor of 0, calls OnAgentTakeDamage, and calls OnAgentDead
 * when that hit leaves the agent dead. Subclasses hook in by overriding Awake, OnSpawned and these
 * two callbacks. OnSpawned refills health from MaxHP.
 */
using UnityEngine;

namespace com.lanbenex
{
    /// <summary>
    /// A character: its health, the points it is aimed at, its animator, and the damage that its
    /// hit zones hand it. It is alive while CurrentHP is above 0.
    /// </summary>
    public class Agent : MonoBehaviour, IHitZoneOwner
    {
        public Transform BodyPoint;

        public Transform HeadPoint;

        float _maxHP;

        public float CurrentHP { get; set; }

        /// <summary>
        /// A new maximum keeps the health percentage; the first one fills the health.
        /// </summary>
        public float MaxHP
        {
            get { return _maxHP; }
            set
            {
                // While _maxHP is 0 the percent is 1, so the first value fills health. Later, 50
                // of 100 HP with MaxHP set to 200 gives 0.5 × 200 = 100.
                float percent = _maxHP > 0 ? CurrentHP / _maxHP : 1f;
                _maxHP = value;
                CurrentHP = value * percent;
            }
        }

        public float CurrentHPPercent
        {
            // Clamped because CurrentHP can be set above MaxHP directly. Gives 0 before any MaxHP
            // is set.
            get { return _maxHP > 0 ? Mathf.Clamp01(CurrentHP / _maxHP) : 0f; }
        }

        public bool IsAlive
        {
            get { return CurrentHP > 0; }
        }

        public Vector3 BodyPosition
        {
            // Unity's check on BodyPoint is false when it is unassigned or destroyed, and then the
            // agent's own position is used.
            get { return BodyPoint ? BodyPoint.position : transform.position; }
        }

        public Vector3 HeadPosition
        {
            get { return HeadPoint ? HeadPoint.position : BodyPosition; }
        }

        public Transform Transform { get; private set; }

        public Animator Animator { get; private set; }

        protected virtual void Awake()
        {
            // Overrides must call base.Awake, or Transform and Animator stay null.
            Transform = transform;
            Animator = GetComponent<Animator>();
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnSpawned()
        {
            CurrentHP = MaxHP;
        }

        protected virtual void TakeDamage(Agent inAttacker, float inDamage, Transform inHitTransform, Vector3 inImpulse, string inWeaponId, E_DamageType damageType, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
        {
            // A dead agent ignores hits, so OnAgentDead follows only the hit that takes health
            // from above 0 to 0.
            if (!IsAlive)
            {
                return;
            }
            CurrentHP = Mathf.Max(0f, CurrentHP - inDamage);
            OnAgentTakeDamage();
            if (!IsAlive)
            {
                OnAgentDead();
            }
        }

        protected virtual void OnAgentTakeDamage()
        {
        }

        public virtual void OnAgentDead()
        {
        }

        /// <summary>
        /// Only the other side hurts an agent: the player and allies hurt enemies, and enemies hurt
        /// them.
        /// </summary>
        public virtual bool IsValidHit(Agent attacker)
        {
            // A null attacker counts as not an enemy, so it can hit only enemies; an agent never
            // hits itself.
            return IsAlive && attacker != this && (attacker is AgentEnemy) != (this is AgentEnemy);
        }

        public void OnHitZoneMeleeDamage(HitZone zone, DamageData data)
        {
            TakeDamage(data.Attacker, data.Damage * zone.DamageModifier, zone.transform, data.Impulse, data.WeaponId, E_DamageType.Melee, zone.BodyPart);
        }

        public void OnHitZoneProjectileHit(HitZone hitZone, Projectile proj, HitInfo hit)
        {
            TakeDamage(proj.Causer, proj.Damage * hitZone.DamageModifier, hitZone.transform, hit.Impulse, proj.WeaponId, E_DamageType.Bullet, hitZone.BodyPart);
        }

        public void OnHitZoneRangeDamage(HitZone zone, Agent attacker,
                                         float damage, Vector3 impulse, float exploForce, Vector3 exploPosition, float exploRadius,
                                         string wpnId, E_DamageType wpnType)
        {
            TakeDamage(attacker, damage * zone.DamageModifier, zone.transform, impulse, wpnId, wpnType, zone.BodyPart);
        }
    }
}

using com.lanbenex;
using UnityEngine;

/// <summary>
/// The player's character, as strong as the equipped armour. Armor takes damage before health;
/// while invincible, nothing hurts. Its death is broadcast as "PlayerDying".
/// </summary>
public class AgentPlayer : Agent
{
    public static AgentPlayer Player { get; private set; }

    public bool IsInvincible { get; set; }

    public float MaxArmor { get; set; }

    public float CurrentArmor { get; set; }

    public float CurrentArmorPercent
    {
        get { return MaxArmor > 0 ? Mathf.Clamp01(CurrentArmor / MaxArmor) : 0f; }
    }

    public PlayerWeaponsController PlayerWc { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Player = this;
        PlayerWc = GetComponent<PlayerWeaponsController>();
    }

    /// <summary>
    /// Health and armour come from the equipped armour.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        var armor = ItemsDataBase.Instance.GetEquipedArmor();
        MaxHP = armor.CurrentPlayerHP;
        MaxArmor = CurrentArmor = armor.CurrentArmorHP;
    }

    protected override void TakeDamage(Agent inAttacker, float inDamage, Transform inHitTransform, Vector3 inImpulse, string inWeaponId, E_DamageType damageType, E_BodyPart bodyPart = E_BodyPart.Body, bool bodyPartDestroyed = false)
    {
        if (IsInvincible)
        {
            return;
        }
        float absorbed = Mathf.Min(CurrentArmor, inDamage);
        CurrentArmor -= absorbed;
        base.TakeDamage(inAttacker, inDamage - absorbed, inHitTransform, inImpulse, inWeaponId, damageType, bodyPart, bodyPartDestroyed);
    }

    protected override void OnAgentTakeDamage()
    {
        base.OnAgentTakeDamage();
        UIMsgCtrl<float>.Broadcast(UIMsg.GamingPlayerHP, CurrentHPPercent);
        UIMsgCtrl<float>.Broadcast(UIMsg.GamingPlayerArmor, CurrentArmorPercent);
    }

    public override void OnAgentDead()
    {
        base.OnAgentDead();
        GameManager.IsGameOver = true;
        Messenger.Broadcast(GlobalKeys.GAME_PLAYER_DYING);
    }
}

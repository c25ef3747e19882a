/*
 * Runs the enemy side of a Jidi battle. Start reads the rival's data, maps each defended point id
 * to an ally key, reads the hp and attack bonus percents for the rival map's levels and sorts the
 * rival's equipment. It then waits for Jidi_Begin. From there, Invoke chains step through forts
 * and, within each fort, through point numbers. Each point spawns either the rival player or the
 * rival's defending ally, or is skipped. When a fort runs out of points, the code waits for the
 * field to clear, then broadcasts a move forward or, after the last fort, checks for victory.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class JidiWaveManager : MonoBehaviour 
{
    public static JidiWaveManager Instance { get; private set; }

    public PVPPlayer PvpPlayer;

    /// <summary>
    /// Maps a point id to the ally key the rival placed there. A point with no entry here is
    /// skipped unless its first entry is the rival player.
    /// </summary>
    public Dictionary<int, string> SlotAllies;
    public JidiServerData JidiServerData;

    private System.Collections.Generic.List<EquipmentItem> allysEquips;
    private EquipmentItem weaponEquip1;
    private EquipmentItem weaponEquip2;
    private EquipmentItem armorEquip;

    private int rpgNumber;

    //forts counts
    public int TotalFortNumber;
    //current fort counts
    private int _currentFortNumber;
    //current point counts
    private int _currentPointNumber;

    private JidiLevelManager _jidiLevelManager;

    //our defense power bouns
    private int _addHpPer;

    //our attack power bouns
    private int _addAttackPer;

    /// <summary>
    /// Awake starts both counters at 1 and Start sets them to 1 again. Fort and point numbers are
    /// 1-based.
    /// </summary>
    void Awake()
    {
        Instance = this;
        _currentFortNumber = 1;
        _currentPointNumber = 1;
    }

	// Use this for initialization
	void Start () 
    {
        this.JidiServerData = GlobalSettingManager.Instance.JidiAgainst;
        this.PvpPlayer = this.JidiServerData.playerInfo;

        List<JidiServerDefenderItem> defenderItems = this.JidiServerData.defenderDataList;
        SlotAllies = new Dictionary<int, string>();
        foreach (var item in defenderItems)
        {
            // Dictionary.Add throws if two defender items share a point id.
            SlotAllies.Add(item.pointId, item.allyKey);
        }

        _currentFortNumber = 1;
        _currentPointNumber = 1;
        // Cast with as, so a LevelManager that is not a JidiLevelManager gives null and the next
        // line throws.
        _jidiLevelManager = LevelManager.Instance as JidiLevelManager;
        TotalFortNumber = _jidiLevelManager.GetTotalFortPointNumber();

        // Jidi_Begin comes from JidiManager.BeginGame one second into the battle and starts the
        // first fort.
        Messenger.AddListener("Jidi_Begin", BeginWaves);

        // These rows must exist for the rival's map and levels, because HPAdd and AttackAdd are
        // read without a null check. The values are percents: HPAdd 20 later scales HP by 1.2.
        GameDataEditor.GDEJidiLevelInfoData hpBounds = ItemsDataBase.Instance.AllJidiLevelInfo.Find(data =>
        {
            return data.JidiId == this.JidiServerData.model.jidiTempId && data.JidiLevel == this.JidiServerData.model.hpLevelId;
        });

        _addHpPer = hpBounds.HPAdd;

        GameDataEditor.GDEJidiLevelInfoData attackRatioBounds = ItemsDataBase.Instance.AllJidiLevelInfo.Find(data =>
        {
            return data.JidiId == this.JidiServerData.model.jidiTempId && data.JidiLevel == this.JidiServerData.model.attackLevelId;
        });

        _addAttackPer = attackRatioBounds.AttackAdd;

        InitJidiData();
	}

    /// <summary>
    /// For primary, secondary, armor and gadget, only the first item is taken; for allies, every
    /// item is kept. A later Ally entry replaces the list built from an earlier one.
    /// InitEnemyPlayer needs the primary, secondary and armor fields set here.
    /// </summary>
    private void InitJidiData()
    {
        List<Equipment> equipments = PvpPlayer.equipments;
        for (int i = 0, count = equipments.Count; i < count; i++)
        {
            switch ((ItemTypes)equipments[i].itemType)
            {
                case ItemTypes.PrimaryWeapon:
                    weaponEquip1 = equipments[i].items[0];
                    break;
                case ItemTypes.Secondary:
                    weaponEquip2 = equipments[i].items[0];
                    break;
                case ItemTypes.Armor:
                    armorEquip = equipments[i].items[0];
                    break;
                case ItemTypes.Ally:
                    allysEquips = new System.Collections.Generic.List<EquipmentItem>();
                    for (int j = 0, jcount = equipments[i].items.Count; j < jcount; j++)
                    {
                        EquipmentItem item = equipments[i].items[j];
                        allysEquips.Add(item);
                    }
                    break;
                case ItemTypes.Gadget: //rpg
                    EquipmentItem gadget = equipments[i].items[0];
                    // The first gadget's stock becomes the rival player's RPG count.
                    rpgNumber = gadget.itemsStock;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// When forts remain, the first point starts after a random 1 to 2 seconds. Otherwise the code
    /// moves straight to victory polling.
    /// </summary>
    public void BeginWaves()
    {
        if(_currentFortNumber <= TotalFortNumber)
        {
            Invoke("BeginPoints", Random.Range(1.0f, 2.0f));
        }else
        {
            Invoke("CheckGameWin", 0.5f);
        }
    }

    public void BeginPoints()
    {
        // Looks up the entries for the current fort and point.
        List<JidiEnemyPoint> points = _jidiLevelManager.GetJidiEnemyPointsByPointNumber(_currentFortNumber, _currentPointNumber);
        if (points != null && points.Count > 0)
        {
            // A point is spawned when the rival defended it or its first entry is the rival
            // player. Otherwise it is skipped after 0.01 seconds.
            if (SlotAllies.ContainsKey(_currentPointNumber) || points[0].IsJidiPlayer)
            {
                SpawnEnemy(_currentPointNumber, points);
                _currentPointNumber++;
                //另外一组怪物
                Invoke("BeginPoints", Random.Range(1.0f, 2.0f));
            }
            else
            {
                _currentPointNumber++;
                Invoke("BeginPoints", 0.01f);
            }
        }
        else
        {
            // An empty or null list ends the fort. _currentPointNumber is not reset, so point
            // numbers keep climbing into the next fort: if fort 1 ends at point 4, fort 2 is
            // looked up at (2, 4).
            _currentFortNumber++;
            Invoke("CheckEnemyCount", 0.5f);
        }

    }

    /// <summary>
    /// Polls every 0.5 seconds until no AgentEnemy is left, then broadcasts Jidi_Victory, which
    /// JidiManager.OnVictory reports.
    /// </summary>
    private void CheckGameWin()
    {
        if(AgentEnemy.AgentEnemies.Count > 0)
        {
            Invoke("CheckGameWin", 0.5f);
        }else
        {
            Messenger.Broadcast("Jidi_Victory");
        }
    }

    /// <summary>
    /// Waits the same way for the field to clear before moving on.
    /// </summary>
    private void CheckEnemyCount()
    {
        if(AgentEnemy.AgentEnemies.Count > 0)
        {
            Invoke("CheckEnemyCount", 0.5f);
        }else
        {
            // _currentFortNumber was already advanced in BeginPoints, so this compares the next
            // fort against the total.
            if(_currentFortNumber <= TotalFortNumber)
            {
                //move forward
                Messenger.Broadcast(WaveManager.WaveEvent.PlayerMoveForward.ToString(), "Jidi_Begin",string.Empty);
            }else
            {
                Invoke("CheckGameWin", 0.5f);
            }
        }
    }

    /// <summary>
    /// Builds one comma list from the first entry's SpawnPoint followed by every entry's
    /// JidiEnemyName. For example, SpawnPoint P with names A and B gives P,A,B. Element 0 is later
    /// used as the control point that places the enemy.
    /// </summary>
    public void SpawnEnemy(int currentPoint,List<JidiEnemyPoint> points)
    {
        if (points[0].IsJidiPlayer)
        {
            string spawnPoints = points[0].SpawnPoint;
            foreach (var point in points)
            {
                spawnPoints += ",";
                spawnPoints += point.JidiEnemyName;
            }

            // The rival player gets the whole list as its attack points.
            InitEnemyPlayer(spawnPoints.Split(','));

        }
        else
        {
            // Looks up by _currentPointNumber, which equals currentPoint as BeginPoints calls it.
            // Null if the rival has no ally entry, or no item with that ally key: the point then
            // spawns nothing.
            EquipmentItem equip = allysEquips == null ? null : allysEquips.Find(record =>
            {
                return record.key == SlotAllies[_currentPointNumber];
            });

            string spawnPoints = points[0].SpawnPoint;

            foreach(var point in points)
            {
                spawnPoints += ",";
                spawnPoints += point.JidiEnemyName;
            }

            // The list is logged even when no ally ends up spawned.
            DEBUG.Log(spawnPoints);
            if (equip != null)
            {
                SpawnEnemyAlly(spawnPoints.Split(','), equip);
            }
        }
    }

    /// <summary>
    /// Starts from the Enemy_201 AI setting and overwrites HP and the weapon and attack fields with
    /// the ally's own values. The enemy is then spawned from the pool and given its points, setting
    /// and per-weapon damages.
    /// </summary>
    private void SpawnEnemyAlly(string[] points, EquipmentItem item)
    {
        GameDataEditor.IGDEData aiData = ItemsDataBase.Instance.GetAIData("Enemy_201");

        EnemySetting aiStat = aiData as EnemySetting;

        /* ally setting */
        //combine enemy & ally stat
        AllyModel ally = ItemsDataBase.Instance.GetAllyByID(item.key);

        int HP = CaculateGunProperties.CaculateArmorHp(item.allyHPLevel, (int)ally.Setting.HP, ally.Setting.Upgrade.HP, ItemTypes.Ally, item.soulLevel);
        // The division uses a float, so a 15% bonus gives a factor of 1.15, not 1. Example: HP
        // 1000 with _addHpPer 20 becomes 1200.
        aiStat.HP = HP * (1 + _addHpPer / 100f);
        aiStat.WeaponID = ally.Setting.WeaponID;
        aiStat.AttackCounts = ally.Setting.AttackCounts.ToString();
        // This chance is fixed for every ally and does not come from its setting.
        aiStat.AttackAgainChance = 0.2f;
        aiStat.AttackFrequency = ally.Setting.AttackFrequency;
        aiStat.AttackPreparation = ally.Setting.AttackPreparation;
        aiStat.WeaponLevel = ally.Setting.WeaponLevel;
        aiStat.WeaponScale = ally.Setting.WeaponScale;
        aiStat.AttackOrder = ally.Setting.AttackOrder;

        // The prefab name is the ally's PName plus "_pvp", taken from the POOL_WILL_DESTROY pool.
        Transform enemy = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn(ally.PName + "_pvp");

        EnemyComponet enemyComponet = enemy.GetComponent<EnemyComponet>();

        enemyComponet.AttackPoints = points;
        enemyComponet.AISetting = aiStat;

        EnemyAllyWeaponController weaponController = enemy.GetComponent<EnemyAllyWeaponController>();

        // Damages are keyed by weapon id. The first weapon uses allyDamageLevel and the second
        // uses allySkillLevel, and both are raised by the attack bonus: 50 damage at 10% becomes
        // 55. Two equal weapon ids would make the second Add throw.
        Dictionary<string, float> damages = new Dictionary<string, float>();
        string[] weaponIds = aiStat.WeaponID.Split(',');
        string[] levelStrs = ally.Setting.WeaponLevel.Split(',');
        GunModel model = ItemsDataBase.Instance.GetGunByID(weaponIds[0]);
        /* first weapon */
        float normalDamage = ally.Setting.CurrentWeaponDamage(0);
        //计算gun prop

        float caculateDamage = CaculateGunProperties.CaculateDamage(item.allyDamageLevel, normalDamage, ally.Setting.Upgrade.Damage,ItemTypes.Ally,item.soulLevel);

        caculateDamage *= (1 + _addAttackPer / 100f);

        damages.Add(weaponIds[0], caculateDamage);

        /* second weapon */
        if (weaponIds.Length > 1)
        {
            GunModel model2 = ItemsDataBase.Instance.GetGunByID(weaponIds[1]);
            float specialDamage = ally.Setting.CurrentWeaponDamage(1);

            float caculateSkillDamage = CaculateGunProperties.CaculateDamage(item.allySkillLevel, specialDamage, ally.Setting.Upgrade.Damage, ItemTypes.Ally, item.soulLevel);

            caculateSkillDamage *= (1 + _addAttackPer / 100f);

            damages.Add(weaponIds[1], caculateSkillDamage);
        }

        weaponController.AllyDamage = damages;


        // Placed at the control point named by the first string, which is the SpawnPoint.
        GameObject pointOfControl = LevelManager.Instance.GetEnemyControlPoint(points[0]);
        enemy.position = pointOfControl.transform.position;
        enemy.rotation = pointOfControl.transform.rotation;

    }

    /// <summary>
    /// Builds the rival player from the Enemy_301 setting at level 1. Its weapons are the primary,
    /// the secondary and fixed id 290. Attack counts are the two guns' ammo and 1 for the third
    /// weapon. HP and damages come from the rival's own equipment levels, with the map bonuses
    /// applied.
    /// </summary>
    private void InitEnemyPlayer(string[] points)
    {
        DEBUG.Log("InitEnemyPlayer");
        GameDataEditor.IGDEData aiData = ItemsDataBase.Instance.GetAIData("Enemy_301");
        EnemySetting aiSetting = aiData as EnemySetting;
        aiSetting.Level = 1;
        ArmorModel armorData = ItemsDataBase.Instance.GetArmorByID(armorEquip.key);

        aiSetting.WeaponID = weaponEquip1.key + "," + weaponEquip2.key + "," + 290;

       
        GunModel weapon0 = ItemsDataBase.Instance.GetGunByID(weaponEquip1.key);
        GunModel weapon1 = ItemsDataBase.Instance.GetGunByID(weaponEquip2.key);
        aiSetting.AttackCounts = weapon0.Ammo + "," + weapon1.Ammo + "," + 1;
        // Player HP is computed from playerHPLevel, while MaxArmor below uses armorHPLevel from
        // the same armor.
        int HP = CaculateGunProperties.CaculateArmorHp(armorEquip.playerHPLevel, armorData.PlayerHP, armorData.PlayerHPGrowth, ItemTypes.Armor, armorEquip.soulLevel);
        aiSetting.HP = HP * (1 + _addHpPer / 100f);

        GameObject pointOfControl = LevelManager.Instance.GetEnemyControlPoint(points[0]);
        Transform enemy = PoolManager.Pools["POOL_WILL_DESTROY"].Spawn(armorData.Setting.PrefabName + "_pvp");

        AgentEnemyPlayer enemyPlayer = enemy.GetComponent<AgentEnemyPlayer>();
        EnemyPlayerWeaponController weaponController = enemy.GetComponent<EnemyPlayerWeaponController>();
        weaponController.RPGNumber = rpgNumber;
        Dictionary<string, float> damages = new Dictionary<string, float>();
        damages.Add(weaponEquip1.key, CaculateGunProperties.CaculateDamage(weaponEquip1.gunDamageLevel,weapon0.Setting.Damage,weapon0.Setting.DamageGrowth,ItemTypes.PrimaryWeapon,weaponEquip1.soulLevel));
        damages.Add(weaponEquip2.key, CaculateGunProperties.CaculateDamage(weaponEquip2.gunDamageLevel,weapon1.Setting.Damage,weapon1.Setting.DamageGrowth,ItemTypes.PrimaryWeapon,weaponEquip2.soulLevel));

        // The attack bonus applies only to the two guns; weapon 290 has no entry in this
        // dictionary.
        damages[weaponEquip1.key] = damages[weaponEquip1.key] * (1 + _addAttackPer / 100f);
        damages[weaponEquip2.key] = damages[weaponEquip2.key] * (1 + _addAttackPer / 100f); 
        weaponController.weaponDamages = damages;

        EnemyPlayerComponet enemyComponet = enemy.GetComponent<EnemyPlayerComponet>();

        // Each spawned rival player gets its own new strategy object.
        enemyComponet.pvpStrategy = new EnemyStrategy();
        enemyComponet.MaxArmor = CaculateGunProperties.CaculateArmorHp(armorEquip.armorHPLevel, armorData.Setting.ArmorHP, armorData.ArmorHPGrowth, ItemTypes.Armor, armorEquip.soulLevel);
        enemyComponet.AttackPoints = points;
        enemyComponet.AISetting = aiSetting;

        // Placed at the control point named by the first string, which is the first entry's
        // SpawnPoint.
        enemy.position = pointOfControl.transform.position;
        enemy.rotation = pointOfControl.transform.rotation;
    }
}

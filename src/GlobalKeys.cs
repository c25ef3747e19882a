/*
 * Central store of shared identifiers, so gameplay, UI and pooling code can name tags, object
 * pools, resource folders, messenger events and animator parameters through one constant instead
 * of repeated literals. The string keys are compile-time constants. The animator hashes and
 * navmesh area indices are static readonly fields, filled by Unity calls when the type is
 * initialized. The two lookup methods connect these by turning a navmesh area index into the
 * animator hash of the matching traversal motion.
 */
using UnityEngine;

/// <summary>
/// Holds only const and static members, so it is used through the type name and never needs an
/// instance.
/// </summary>
public class GlobalKeys
{
   

    // --- Tags
    public const string SurvivorTag = "Survivor";
    public const string EnemyTag = "Enemy";
 
    // --- Pool
    public const string POOL_WEAPON_EFFECTS = "POOL_PROJECTILE_EFFECT";
    
    // --- Table Item Group
    public const string Items = "Items";

    // --- Resources
    //Weapon  GamePlay
    public const string GunPath = "Weapons/_Guns/";
    /// <summary>
    /// Resource folder paths end in a slash, so a full path is an asset name appended directly:
    /// GunPath followed by a name gives a path inside Weapons/_Guns/ with no separator to add.
    /// </summary>
    public const string WeaponModelPath = "Weapons/_Models/";
    public const string WeaponEffectPath = "Weapons/_Effects/";
    public const string Weapon4EnemyPath = "Weapons/_Guns@Enemys/";
    public const string WeaponBulletPath = "Weapons/_Projectiles/";
    public const string WeaponMuzzleFlashPath = "Weapons/_MuzzleFlash/";
    //UI
    public const string POOL_UI_HUD = "POOL_UI_HUD";
    public const string GAME_MAP_TABLE = "GameMap";
    public const string UserDocument = "UserDocument";

    public const string POOL_MONSTERS = "POOL_MONSTERS";
    public const string POOL_SIMPLE_BULLETS = "POOL_SIMPLE_BULLETS";
    //
    public const string ALLY_KEY_1 = "AllyKey1";
    public const string ALLY_KEY_2 = "AllyKey2";
    
    // pool to store things that will destroy on load
    public const string POOL_WILL_DESTROY = "POOL_WILL_DESTROY";

    // pool to store things that will not destroy
    public const string POOL_DONT_DESTROY = "POOL_DONT_DESTROY";

    // Messenger string
    public const string MSG_LockTarget = "LockTarget";
    /// <summary>
    /// Messenger event names. A broadcast reaches only listeners registered under exactly the same
    /// string, so changing a value here must be matched wherever a literal is used instead of the
    /// constant.
    /// </summary>
    public const string MSG_MoveAround = "MoveAround";
    public const string MSG_MoveForward = "MoveForward";
    public const string MSG_AllyMoveForward = "AllyMoveForward";
    public const string MSG_OnFire  = "OnFire";
    public const string MSG_OnChangeWeapon  = "OnChangeWeapon";
    public const string MSG_OnLastKillBySniper  = "OnLastKillBySniper";
    public const string MSG_UpdateOffMeshLink = "UpdateOffMeshLink";
    public const string MSG_OnLookAtSomeone = "OnLookAtSomeone";
    public const string MSG_AttackPresetEnemy = "AttackPresetEnemy";
    public const string MSG_PVP_OnVictory = "PVP_Victory";
    public const string MSG_PVP_OnLose  = "PVP_Lose";
    public const string Ani_EnterScene  = "Ani_EnterScene";
    public const string MSG_AllyLivingStateChange  = "AllyLivingStateChange";
    public const string GAME_PLAYER_DYING = "PlayerDying";
    public const string GAME_ALLY_DYING = "AllyDying";

    public const string GAME_WIN = "GameWin";
    public const string GAME_Special_Enemy_Ani = "Special_Enemy_Ani";
    public const string MSG_GAME_TurnRight = "TurnRight";
    public const string MSG_GAME_TurnLeft = "TurnLeft";
    public const string MSG_GAME_TurnFront = "TurnFront";
    public const string MSG_GAME_TurnBack = "TurnBack";


    public const string MSG_GAME_Jidi_Begin = "Jidi_Begin";
    public const string MSG_GAME_ChangeToAttack = "ChangeToAttack";

    public const string MSG_Jidi_OnVictory = "Jidi_Victory";
    public const string MSG_Jidi_OnLose = "Jidi_Lose";


    /// <summary>
    /// Animator.StringToHash turns a parameter or state name into the int id that Animator setters
    /// accept. Hashing once here lets callers pass the int instead of rehashing the string on every
    /// call. These initializers run once in the type initializer, before the first use of a static
    /// readonly field or static method.
    /// </summary>
    public static readonly int ANIMATOR_HASH_RELOAD = Animator.StringToHash("Reload");
    public static readonly int ANIMATOR_HASH_CHANGE_WEAPON = Animator.StringToHash("ChangeWeapon");
    public static readonly int ANIMATOR_HASH_CHANGE_WEAPON_PROGRESS = Animator.StringToHash("ChangeWeaponCurve");

    public static readonly int ANIMATOR_HASH_STAND_UP = Animator.StringToHash("StandUp");

    public static readonly int ANIMATOR_HASH_RUN = Animator.StringToHash("Run");
    public static readonly int ANIMATOR_HASH_CAST_ATTACK = Animator.StringToHash("CastAttack");
    public static readonly int ANIMATOR_HASH_SHOOT_ATTACK = Animator.StringToHash("ShootAttack");
    public static readonly int ANIMATOR_HASH_ATTACK_PROGRESS = Animator.StringToHash("AttackProgress");
    public static readonly int ANIMATOR_HASH_CLOSECOMBAT_PROGRESS = Animator.StringToHash("CloseCombatProgress");

    public static readonly int ANIMATOR_HASH_STRIDEOVER = Animator.StringToHash("StrideOver");
    public static readonly int ANIMATOR_HASH_ROLLOVER = Animator.StringToHash("RollOver");
    public static readonly int ANIMATOR_HASH_AIRJET = Animator.StringToHash("AirJet");
    public static readonly int ANIMATOR_HASH_JUMP = Animator.StringToHash("Jump");
    public static readonly int ANIMATOR_HASH_TAKEDOWN = Animator.StringToHash("TakeDown");

    public static readonly int ANIMATOR_HASH_STRIDEOVERCURVE = Animator.StringToHash("StrideOverCurve");
    public static readonly int ANIMATOR_HASH_ROLLOVERCURVE = Animator.StringToHash("RollOverCurve");

    public static readonly int ANIMATOR_HASH_DYING = Animator.StringToHash("Dying");
    public static readonly int ANIMATOR_HASH_REVIVE = Animator.StringToHash("Revive");
    public static readonly int ANIMATOR_HASH_Victory2 = Animator.StringToHash("Victory2");
    public static readonly int ANIMATOR_HASH_Victory3 = Animator.StringToHash("Victory3");
    public static readonly int ANIMATOR_HASH_Chuchang = Animator.StringToHash("Chuchang");
	
	public static readonly int ANIMATOR_HASH_BEATEN = Animator.StringToHash("Beaten");
	public static readonly int ANIMATOR_HASH_END_BEATEN = Animator.StringToHash("EndBeaten");
    public static readonly int ANIMATOR_HASH_PATROL = Animator.StringToHash("Patrol");
	
    public static readonly int ANIMATOR_HASH_PVP_ATTACK = Animator.StringToHash("Attack");
    public static readonly int ANIMATOR_HASH_PVP_STAND = Animator.StringToHash("Stand");
    /// <summary>
    /// Hashes the same name "Dying" as ANIMATOR_HASH_DYING, so both fields hold equal values and
    /// address the same animator parameter.
    /// </summary>
    public static readonly int ANIMATOR_HASH_PVP_DYING = Animator.StringToHash("Dying");

    public static readonly int ANIMATOR_HASH_HEAD_ROTATE = Animator.StringToHash("HeadRotate");
    public static readonly int ANIMATOR_HASH_CHARGE = Animator.StringToHash("Charge");
    public static readonly int ANIMATOR_HASH_RUN_ANIMATION_SPEED = Animator.StringToHash("RunAniSpeed");

    public static readonly int ANIMATOR_HASH_GATHERING_ON = Animator.StringToHash("GatheringOn");
    public static readonly int ANIMATOR_HASH_GATHERING_OFF = Animator.StringToHash("GatheringOff");

    /// <summary>
    /// NavMesh.GetAreaFromName looks up the index of a named navigation area. The indices are read
    /// once and then stay fixed, and the two lookup methods below compare against these cached
    /// values.
    /// </summary>
    public static readonly int NAVMESH_AREA_STRIDEOVER = NavMesh.GetAreaFromName("StrideOver");
    public static readonly int NAVMESH_AREA_ROLLOVER = NavMesh.GetAreaFromName("RollOver");
    public static readonly int NAVMESH_AREA_AIRJET = NavMesh.GetAreaFromName("AirJet");
    public static readonly int NAVMESH_AREA_JUMP = NavMesh.GetAreaFromName("Jump");

    public static readonly int ALLY_DRONE_HEIGHT = 3;

    /// <summary>
    /// Maps an area index to the animator hash for traversing it by testing the four cached area
    /// indices in order, so if two of them were equal the earlier branch would win. For example, an
    /// index equal to NAVMESH_AREA_JUMP returns the hash of "Jump", and an index matching none of
    /// the four returns 0.
    /// </summary>
    public static int GetAnimatorHashFromNavMeshArea(int navMeshArea)
    {
        if (navMeshArea == NAVMESH_AREA_STRIDEOVER)
        {
            return ANIMATOR_HASH_STRIDEOVER;
        }
        else if (navMeshArea == NAVMESH_AREA_ROLLOVER)
        {
            return ANIMATOR_HASH_ROLLOVER;
        }
        else if (navMeshArea == NAVMESH_AREA_AIRJET)
        {
            return ANIMATOR_HASH_AIRJET;
        }
        else if (navMeshArea == NAVMESH_AREA_JUMP)
        {
            return ANIMATOR_HASH_JUMP;
        }
        return 0;
    }

    /// <summary>
    /// Only StrideOver and RollOver have a progress-curve hash. AirJet and Jump fall through to 0
    /// here like any unmatched index, even though GetAnimatorHashFromNavMeshArea returns a hash for
    /// them.
    /// </summary>
    public static int GetAnimatorCurveHashFromNavMeshArea(int navMeshArea)
    {
        if (navMeshArea == NAVMESH_AREA_STRIDEOVER)
        {
            return ANIMATOR_HASH_STRIDEOVERCURVE;
        }
        else if (navMeshArea == NAVMESH_AREA_ROLLOVER)
        {
            return ANIMATOR_HASH_ROLLOVERCURVE;
        }
        return 0;
    }

    public const string MSG_Player_LevelUP = "Player_LevelUP";
    /// <summary>
    /// GuideGaming listens for and broadcasts the literal "Guide_Step" rather than this constant,
    /// so the two stay linked only while the strings are identical.
    /// </summary>
    public const string MSG_Guide_Step = "Guide_Step";

    public const string MSG_Enemy_Count = "EnemyCount";
}

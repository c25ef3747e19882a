/*
 * Runs the start and end of a Jidi battle. Start subscribes to Jidi_Victory and Jidi_Lose, holds
 * enemies in preset mode and calls BeginGame one second later. BeginGame opens the battle and
 * broadcasts Jidi_Begin, which JidiWaveManager listens for to start waves. CanBeginJidi gates both
 * result handlers, so only the first of victory or loss is reported; that handler then shows the
 * PVP result and restores preset mode.
 */
using UnityEngine;

public class JidiManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awoken instance is the one reachable here.
    /// </summary>
    public static JidiManager Instance { get; private set; }

    public JidiResultController ResultView;

    public PVPPlayer PvpPlayer;

    public bool CanBeginJidi;

    private System.Collections.Generic.List<EquipmentItem> allysEquips;
    private EquipmentItem weaponEquip1;
    private EquipmentItem weaponEquip2;
    private EquipmentItem armorEquip;
    private int rpgNumber;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        CanBeginJidi = false;
        // The result view is switched on at start; DoPVPResult later fills it.
        ResultView.gameObject.SetActive(true);
        Messenger.AddListener("Jidi_Victory", OnVictory);
        Messenger.AddListener("Jidi_Lose", OnLose);
        Messenger.MarkAsPermanent("Jidi_Victory");
        Messenger.MarkAsPermanent("Jidi_Lose");
        AgentEnemy.IsPresetEnemy = true;
        // Invoke calls the method by name, so renaming BeginGame breaks this without a compile
        // error.
        Invoke("BeginGame", 1f);
    }

    public void OnDestroy()
    {
        // These removals pair with the AddListener calls in Start.
        Messenger.RemoveListener("Jidi_Victory", OnVictory);
        Messenger.RemoveListener("Jidi_Lose", OnLose);
    }

    private void BeginGame()
    {
        // Until this runs, OnVictory and OnLose do nothing.
        CanBeginJidi = true;
        AgentEnemy.IsPresetEnemy = false;
        Messenger.Broadcast("Jidi_Begin");
    }
    public void OnVictory()
    {
        if (CanBeginJidi)
        {
            // Cleared before reporting, so a second result message in the same battle is ignored.
            CanBeginJidi = false;
            GamingManager.Instance.Victory();
            ResultView.DoPVPResult(true);

            AgentEnemy.IsPresetEnemy = true;

        }
    }

    public void OnLose()
    {
        if (CanBeginJidi)
        {
            CanBeginJidi = false;
            GamingManager.Instance.Loose();
            ResultView.DoPVPResult(false);
            AgentEnemy.IsPresetEnemy = true;
        }
    }

}

using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves our side between its positions: on "PlayerMoveForward" the player walks to his next
/// position and the allies to theirs ("MoveForward"); OurAgentCount counts the allies that have
/// arrived, and once all have, the event's finish message is sent. The events tell when our side
/// leaves and arrives.
/// </summary>
public class PlayerPositionController : MonoBehaviour
{
    public static event Action OnAgentArrived;

    public static event Action OnAgentLeft;

    public static int OurAgentCount;

    /// <summary>
    /// The player's walking speed, in units per second.
    /// </summary>
    public float MoveSpeed = 4f;

    // Listeners added in Awake would be dropped when the level scene finishes loading.
    void Start()
    {
        Messenger.AddListener<string, string>(WaveManager.WaveEvent.PlayerMoveForward.ToString(), OnPlayerMoveForward);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<string, string>(WaveManager.WaveEvent.PlayerMoveForward.ToString(), OnPlayerMoveForward);
    }

    void OnPlayerMoveForward(string finishMsg, string param)
    {
        OurAgentCount = 0;
        if (OnAgentLeft != null)
        {
            OnAgentLeft();
        }
        Messenger.Broadcast(GlobalKeys.MSG_MoveForward, true);
        AgentPlayer.Player.transform.DOMove(LevelManager.Instance.MovePlayerForward().position, MoveSpeed)
            .SetSpeedBased(true)
            .OnComplete(() => StartCoroutine(WaitForAllies(finishMsg)));
    }

    IEnumerator WaitForAllies(string finishMsg)
    {
        while (OurAgentCount < AllyManager.Instance.Allies.Count)
        {
            yield return null;
        }
        if (OnAgentArrived != null)
        {
            OnAgentArrived();
        }
        Messenger.Broadcast(finishMsg);
    }
}

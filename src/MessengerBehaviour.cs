/*
 * Broadcasts a global Messenger event named in the inspector whenever this animator state or
 * sub-state machine is entered or exited.
 */
using UnityEngine;

public class MessengerBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// One event name for each of the four callbacks; a null or empty name sends nothing.
    /// </summary>
    public string OnStateEnterMessenger;
    public string OnStateExitMessenger;
    public string OnStateMachineEnterMessenger;
    public string OnStateMachineExitMessenger;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        BroadcaseMessenger(OnStateEnterMessenger);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        BroadcaseMessenger(OnStateExitMessenger);
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);
        BroadcaseMessenger(OnStateMachineEnterMessenger);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);
        BroadcaseMessenger(OnStateMachineExitMessenger);
    }

    private void BroadcaseMessenger(string messenger)
    {
        if(!string.IsNullOrEmpty(messenger))
        {
            // Broadcast with no arguments, to every listener registered under this name.
            Messenger.Broadcast(messenger);
        }
    }
}

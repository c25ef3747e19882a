/*
 * Calls a method named in the inspector through Unity's SendMessage on the animator's GameObject
 * when this state or sub-state machine is entered or exited. The call reaches every MonoBehaviour
 * on that object, and DontRequireReceiver means a missing method raises no error.
 */
using UnityEngine;

public class UnitySendMessageBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// A method name for each of the four callbacks; a null or empty name sends nothing.
    /// </summary>
    public string OnStateEnterMessage;
    public string OnStateExitMessage;
    public string OnStateMachineEnterMessage;
    public string OnStateMachineExitMessage;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        BroadcaseMessenger(OnStateEnterMessage,animator);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        BroadcaseMessenger(OnStateExitMessage, animator);
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineEnter(animator, stateMachinePathHash);
        BroadcaseMessenger(OnStateMachineEnterMessage, animator);
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        base.OnStateMachineExit(animator, stateMachinePathHash);
        BroadcaseMessenger(OnStateMachineExitMessage, animator);
    }

    private void BroadcaseMessenger(string message, Animator animator)
    {
        if(!string.IsNullOrEmpty(message))
        {
            animator.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }
}

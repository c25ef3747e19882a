using System;

/// <summary>
/// A scripted event that is started by a message. DoStartEvent broadcasts EventStartMessenger with
/// the name of a finish message and EventParam; for a duration event, the first broadcast of the
/// finish message runs EventFinishAction.
/// </summary>
public class MessengerEventSettings : Settings
{
    public bool DurationEvent;

    public string EventParam;

    public string EventStartMessenger;

    public Action EventFinishAction;

    public void DoStartEvent()
    {
        string finishMessenger = EventStartMessenger + "_Finished";
        if (DurationEvent)
        {
            Action finishAction = EventFinishAction;
            Callback onFinished = null;
            onFinished = () =>
            {
                Messenger.RemoveListener(finishMessenger, onFinished);
                if (finishAction != null)
                {
                    finishAction();
                }
            };
            Messenger.AddListener(finishMessenger, onFinished);
        }
        Messenger.Broadcast(EventStartMessenger, finishMessenger, EventParam);
    }
}

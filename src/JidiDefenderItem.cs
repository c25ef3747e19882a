using UnityEngine;

/// <summary>
/// An ally card of the base defence page: in the list, or placed on a slot.
/// </summary>
public class JidiDefenderItem : MonoBehaviour
{
    public AllyModel Ally { get; private set; }

    /// <summary>The slot the card stands on; -1 for a card of the list.</summary>
    public int SlotId { get; private set; }

    /// <summary>The card shows the ally's sprite.</summary>
    public void SetValue(AllyModel ally, int slotId)
    {
        Ally = ally;
        SlotId = slotId;
        GetComponent<UISprite>().spriteName = ally.PName;
    }

    /// <summary>A list card whose ally stands on a slot is greyed.</summary>
    public void SetUsed(bool used)
    {
        GetComponent<UISprite>().color = used ? Color.gray : Color.white;
    }
}

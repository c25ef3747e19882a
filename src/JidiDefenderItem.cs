using UnityEngine;

/// <summary>
/// An ally card of the base defence page: in the list, or placed on a slot. Dragged onto a slot, it
/// puts its ally there.
/// </summary>
public class JidiDefenderItem : UIDragDropItem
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

    /// <summary>A click shows the ally's details on the page.</summary>
    void OnClick()
    {
        UIManager.Instance.JidiDefenseViewPage.SetAllyDesc(Ally);
    }

    /// <summary>
    /// Dropped on a slot, a list card places its ally there and a slot's card swaps with it; the list
    /// then greys the allies that stand on a slot.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        JidiMapSlotItem slot = surface != null ? surface.GetComponentInParent<JidiMapSlotItem>() : null;
        if (slot != null)
        {
            slot.OnNewDefenerAdd(Ally, SlotId);
            UIManager.Instance.JidiDefenseViewPage.RefreshDefenderListStatus();
        }
    }
}

/*
 * Toggles two child objects by the warehouse page's current tab: weapons and allies show the
 * first, items the second, armor neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialCompoController : CompoController
{
	public override void SetCompo()
	{
		// Any other tab leaves both objects as they were.
		switch (WarehouseViewPage.Instance.Tab)
		{
			case ItemTypes.PrimaryWeapon:
			case ItemTypes.SecondaryWeapon:
			case ItemTypes.Ally:
				Transform[0].gameObject.SetActive(true);
				Transform[1].gameObject.SetActive(false);
				break;
			case ItemTypes.Armor:
				Transform[0].gameObject.SetActive(false);
				Transform[1].gameObject.SetActive(false);
				break;
			case ItemTypes.Item:
				Transform[0].gameObject.SetActive(false);
				Transform[1].gameObject.SetActive(true);
				break;
		}
	}
}

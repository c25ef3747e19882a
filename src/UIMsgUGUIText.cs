/*
 * Copies each received string message into a UI Text, doing nothing when no Text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMsgUGUIText : UIMsgCtrl<string>
{
	public Text text = null;

	protected override void Handler(string value)
	{
		if (text != null)
		{
			text.text = value;
		}
	}
}

/*
 * Shows a tooltip with an item's name and description beside a given transform. It places itself
 * left or right and above or below to stay in view, and moves an arrow indicator to point back at
 * the transform.
 */
using UnityEngine;

public class ItemPopup : MonoBehaviour
{
	public UILabel ItemNameLabel;
	public UILabel ItemDescLabel;
	public UIDOTweenPosition tweenPosition;
	public GameObject Indicator;
	
	void Start ()
	{

	}
	
	void Update ()
	{
	
	}
	
	public void hideView () {
		gameObject.SetActive(false);
	}

	public void showView (Transform notifiObj, string itemName, string desc) {
		ItemNameLabel.text = itemName;
		ItemDescLabel.text = desc;

		gameObject.transform.position = new Vector3(notifiObj.position.x, notifiObj.position.y, notifiObj.position.z);
		// Local x is tried at +75; past 230 it flips to -75 and the arrow moves to the right side.
		// For example, x 200 gives 275, so x becomes 125 and the arrow sits at x 75.
		float posX = gameObject.transform.localPosition.x + 75;
		if (posX > 230) {
			posX = gameObject.transform.localPosition.x - 75;
			Indicator.transform.localPosition = new Vector3(75, -105, 0);
		}
			else Indicator.transform.localPosition = new Vector3(-75, -105, 0);
		float posY = gameObject.transform.localPosition.y;
		Vector3 arrowPos = Indicator.transform.localPosition;
		// Above local y 60 the popup drops by 300, and the arrow moves to the top and turns 180°.
		// With the final +145, y 100 ends at -55.
		if (posY > 60)
		{
			gameObject.transform.localPosition = gameObject.transform.localPosition + new Vector3(0, -300, 0);
			Indicator.transform.localPosition = new Vector3(arrowPos.x, 105, arrowPos.z);
			Indicator.transform.localEulerAngles = new Vector3(0, 0, 180);
		} else {
			Indicator.transform.localPosition = new Vector3(arrowPos.x, -105, arrowPos.z);
			Indicator.transform.localEulerAngles = new Vector3(0, 0, 0);
		}
		
		gameObject.transform.localPosition = new Vector3(posX, gameObject.transform.localPosition.y + 145, 0);
		gameObject.SetActive(true);
	}
}

/*
 * Fills one stat row made of a level, value, upgrade gain, price, description, upgrade button,
 * effect and red dot. SetDetail parses the numbers and reformats them by type, while SetItemDetail
 * shows them as given. ShowEffect replays the effect object.
 */
using UnityEngine;

public class CompoDetailInfo : MonoBehaviour
{
		public UILabel LevelLbl;
		public UILabel ValueLbl;
		public UILabel UpgradeValueLbl;
		public UILabel UpgradePriceLbl;
		public UILabel DescriptionLbl;
		public UISprite UpgradeBtn;
		public GameObject Effect;
		public GameObject Reddot;
		public UILabel ReddotLabel;
	
		private float _tempValue;

		public CompoDetailInfo()
		{
	
		}

		/// <summary>
		/// Hides the effect at start, so it appears only when ShowEffect runs.
		/// </summary>
		private void Awake()
		{
				if (Effect) {
					Effect.SetActive (false);
				}
		}

		/// <summary>
		/// The red dot label is "!" in both states; only the dot's visibility changes.
		/// </summary>
		public void SetReddot(bool show){
			if (show) {
				Reddot.SetActive (true);
				ReddotLabel.text = "!";
			} else {
				Reddot.SetActive (false);
				ReddotLabel.text = "!";
			}
		}

		/// <summary>
		/// value and upgradeValue are parsed as floats, so they must be numeric text. Type 0 shows
		/// a number with the culture's default decimals, type 1 shows a percentage (0.15 becomes
		/// about 15%), and type 2 adds the localized unit. Gains get a leading "+" unless negative,
		/// so a reload change of -0.20 shows without a plus. Any other type leaves both labels
		/// unchanged.
		/// </summary>
		public void SetDetail( string level, string value, string upgradeValue, string upgradePrice, int type = 0, string desc = "" )
		{
				if (LevelLbl != null) {
						LevelLbl.text = "LV:" + level;
				}
				if (ValueLbl != null) {
						_tempValue = float.Parse (value);
						switch (type) {
						case 0:
								ValueLbl.text = _tempValue.ToString ("N");
								break;
						case 1:
								ValueLbl.text = _tempValue.ToString ("P");
								break;
						case 2:
								ValueLbl.text = _tempValue.ToString ("N") + Localization.Get ("armor-skill-Decelerate-Unit");
								break;
						}
				}
				if (UpgradeValueLbl != null) {
						_tempValue = float.Parse (upgradeValue);
						switch (type) {
						case 0:
								UpgradeValueLbl.text = string.Format ("{0}{1}", _tempValue < 0 ? string.Empty : "+", _tempValue.ToString ("N") + " ");
								break;
						case 1:
								UpgradeValueLbl.text = string.Format ("{0}{1}", _tempValue < 0 ? string.Empty : "+", _tempValue.ToString ("P") + " ");
								break;
						case 2:
								UpgradeValueLbl.text = string.Format ("{0}{1}", _tempValue < 0 ? string.Empty : "+", _tempValue.ToString ("N") + Localization.Get ("armor-skill-Decelerate-Unit"));
								break;
						}
				}
				if (UpgradePriceLbl != null) {
						UpgradePriceLbl.text = upgradePrice;
				}
				// An empty description keeps the label's previous text.
				if (DescriptionLbl != null && !string.IsNullOrEmpty (desc)) {
						DescriptionLbl.text = desc;
				}
		}

	/// <summary>
	/// Like SetDetail but shows value and upgradeValue as given, without reformatting; a non-empty
	/// upgradeValue must still parse as a float for the sign check.
	/// </summary>
	public void SetItemDetail( string level, string value, string upgradeValue, string upgradePrice, string desc = "" )
	{
		if (LevelLbl != null) {
			LevelLbl.text = "LV:" + level;
		}
		if (ValueLbl != null) {
			ValueLbl.text = value;
		}
		if (UpgradeValueLbl != null) {
			// An empty upgrade value is shown as it is, without parsing.
			if (upgradeValue.Length == 0 || float.Parse (upgradeValue) < 0) {
				UpgradeValueLbl.text = upgradeValue;
			} else {
				UpgradeValueLbl.text = "+" + upgradeValue;
			}
		}
		if (UpgradePriceLbl != null) {
			UpgradePriceLbl.text = upgradePrice;
		}
		if (DescriptionLbl != null && !string.IsNullOrEmpty (desc)) {
			DescriptionLbl.text = desc;
		}
	}

		/// <summary>
		/// Turning the effect off before on restarts it even when it is already active.
		/// </summary>
		public void ShowEffect()
		{
				if (Effect) {
						Effect.SetActive (false);
						Effect.SetActive (true);
				}
		}
}

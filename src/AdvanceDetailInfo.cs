/*
 * Sets the value and upgrade-value labels of one advance detail row, skipping any label that is
 * not assigned.
 */
using UnityEngine;

public class AdvanceDetailInfo : MonoBehaviour
{
		public UILabel TitleLbl;
		public UILabel ValueLbl;
		public UILabel UpgradeValueLbl;
	
		public AdvanceDetailInfo()
		{

		}

		public void SetDetail( string value, string upgradeValue )
		{
				if (ValueLbl != null) {
						ValueLbl.text = value;
				}
				if (UpgradeValueLbl != null) {
					UpgradeValueLbl.text = upgradeValue;
				}
		}
}

/*
 * Shows one PVP match record by toggling paired sprites for result and role and setting the
 * fighter name; the share sprite is shown only when result is 1. A private helper converts
 * Unix-epoch seconds to a DateTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RecordRowController : MonoBehaviour{

	public List<UISprite> Result;
	public List<UISprite> Status;
	public UISprite Portrait;
	public UILabel Name;
	public UILabel Time;
	public UISprite Share;

	public void SetRowValue(PVPRecord recordInfo)
	{
		// Index 0 shows for value 1 and index 1 for value 0; any other value hides both. Each list
		// needs at least two entries.
		Result[0].gameObject.SetActive(recordInfo.result == 1);
		Result[1].gameObject.SetActive(recordInfo.result == 0);
		
		Status[0].gameObject.SetActive(recordInfo.role == 1);
		Status[1].gameObject.SetActive(recordInfo.role == 0);

		Name.text = recordInfo.fightName;

		Share.gameObject.SetActive(recordInfo.result == 1);
	}
	
	public void OnShareBtnClick(){}

	/// <summary>
	/// One second is 10,000,000 ticks, so e.g. 86400 becomes 864,000,000,000 ticks added to the
	/// epoch, one day later; the result has DateTimeKind Unspecified.
	/// </summary>
	private DateTime GetCurrentStartingRecoveryTime(long updateTime)
	{
		long _ticks = updateTime * 10000000;
		
		long durationTime;
		
		DateTime dt1970 = new DateTime(1970, 1, 1, 0, 0, 0);
		durationTime = _ticks + dt1970.Ticks;
		
		return new DateTime(durationTime);
	}
}

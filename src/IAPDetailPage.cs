/*
 * Shows one VIP tier at a time. A level index drives the tier sprites, the arrow buttons and the
 * privilege text, which comes from a map keyed 0 to 9 that is built on first use. The arrow
 * handlers step the level, redraw through ShowIAPInfo and replay the package tween: it plays
 * backward, then forward again shortly after.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class IAPDetailPage : BasePrimaryViewPage
{

	/// <summary>
	/// Selected tier, used both as a sprite name and as a key into the detail map. ShowIAPInfo
	/// needs it within 0–9, the only keys the map holds.
	/// </summary>
	public int CurrentSelectVIPLevel = 0;
	public GameObject LeftArrow;
	public GameObject RightArrow;

	private Dictionary<int, string> VIPDetailMap;
	public UISprite PreVIPSprite;
	public UISprite NextVIPSprite;
	public UISprite SelectVIPSprite;
	public UILabel	detailLabel;

	public UIDOTweenPosition PackageUIDOTween;

	public IAPDetailPage()
	{

	}

	public void OnBtnBackClick ()
	{
		MaskEnd();
	}
	
	public override void OnShow ()
	{
		base.OnShow();
		ShowIAPInfo();
	}
	
	public void  ShowIAPInfo ()
	{
		LeftArrow.SetActive(true);
		RightArrow.SetActive(true);
		
		// At most one arrow is hidden. Level 0 hides the left one and level 9 the right one. Both
		// are re-enabled first so an earlier hide is undone.
		if (CurrentSelectVIPLevel == 0)
		{
			LeftArrow.SetActive(false);
		}else if (CurrentSelectVIPLevel == 9)
		{
			RightArrow.SetActive(false);
		}

		PreVIPSprite.spriteName = CurrentSelectVIPLevel.ToString();
		// The next tier's sprite name is the level plus one, so at level 9 it asks for sprite
		// "10".
		NextVIPSprite.spriteName = (CurrentSelectVIPLevel + 1).ToString();
		SelectVIPSprite.spriteName = (CurrentSelectVIPLevel).ToString();

		detailLabel.text = GetVIPDetailInfo()[CurrentSelectVIPLevel];
	}

	public void OnShopClick()
	{
		UIManager.Instance.BackPage();
	}

	void MaskEnd()
	{
		UIManager.Instance.SetMaskClickFalse();
	}

	Dictionary<int, string> GetVIPDetailInfo()
	{
		// The map is built once on first use and reused on every later call.
		if (VIPDetailMap != null)
		{
			return VIPDetailMap;
		}

		VIPDetailMap = new Dictionary<int, string>();

		VIPDetailMap.Add(0, "累计充值0元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币3次\n3.每日可购买竞技场次数1次");
		VIPDetailMap.Add(1, "累计充值10元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币3次\n3.每日可购买竞技场次数1次\n4.每日可领取1次VIP礼包");
		VIPDetailMap.Add(2, "累计充值20元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币4次\n3.每日可购买竞技场次数1次\n4.每日可领取1次VIP礼包");
		VIPDetailMap.Add(3, "累计充值30元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币3次\n3.每日可购买竞技场次数2次\n4.每日可领取扫荡券10张\n5.每日可领取1次VIP礼包");
		VIPDetailMap.Add(4, "累计充值40元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币3次\n3.每日可购买竞技场次数2次\n4.每日可领取扫荡券10张\n5.每日可领取1次VIP礼包");
		VIPDetailMap.Add(5, "累计充值50元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币3次\n3.每日可购买竞技场次数2次\n4.每日可领取扫荡券15张\n5.每日可领取1次VIP礼包");
		VIPDetailMap.Add(6, "累计充值60元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币4次\n3.每日可购买竞技场次数2次\n4.每日可领取扫荡券15张\n5.每日可领取1次VIP礼包");
		VIPDetailMap.Add(7, "累计充值70元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币4次\n3.每日可购买竞技场次数3次\n4.每日可领取扫荡券20张\n5.每日可领取1次VIP礼包");
		VIPDetailMap.Add(8, "累计充值80元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币5次\n3.每日可购买竞技场次数3次\n4.每日可领取扫荡券20张\n5.每日可领取1次VIP礼包");
		VIPDetailMap.Add(9, "累计充值90元获得特权\n1.每日购买体力1次\n2.每日可用钻石购买金币6次\n3.每日可购买竞技场次数4次\n4.每日可领取扫荡券30张\n5.每日可领取1次VIP礼包");

		return VIPDetailMap;
	} 

	public void OnLeftClick()
	{
		CurrentSelectVIPLevel -= 1;

		PackageUIDOTween.Play(false, () => {
			// Once the backward play calls back, Invoke schedules ShowPackageUI by name 0.01 s
			// later to play the tween forward again.
			Invoke("ShowPackageUI", 0.01f);
		});

		ShowIAPInfo();
	}

	public void OnRightClick()
	{
		CurrentSelectVIPLevel += 1;
		
		PackageUIDOTween.Play(false, () => {
			Invoke("ShowPackageUI", 0.01f);
		});
		ShowIAPInfo();
	}

	void ShowPackageUI()
	{
		PackageUIDOTween.Play(true);
	}
}

/*
 * Owns the menu scene's pages and moves between them. Full-screen pages go through TranslatePage
 * and BackPage, which keep a back stack and track CurrentViewPage; popups open and close beside
 * that stack without touching it. Every transition briefly turns on MaskClick to block taps while
 * pages animate. Start needs the inspector fields assigned: it hides the listed pages, then picks
 * the first page from GlobalSettingManager.uiEntry. Other code reaches it through the lazily found
 * static Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public BaseViewPage MainViewPage;
	public MapViewPage MapViewPage;
	public PrepareViewPage PrepareViewPage;
	public WarehouseViewPage WarehouseViewPage;
    public MissionViewPage MissionViewPage;
	public MainPage MainPage;
    public IAPViewPage IapViewPage;
    public BaseViewPage IapDetailPage;
    public PVPViewPage PVPViewPage;
    public PVPMatchConfirmViewPage PVPMatchConfirmViewPage;
    public JidiViewPage JidiViewPage;
    public JidiUpgradeViewPage JidiUpgradeViewPage;
    public JidiDefenseViewPage JidiDefenseViewPage;
    public JidiMatchConfirmViewPage JidiMatchConfirmViewPage;
    public Lottery.LotteryViewPage LotteryViewPage;
    public CupViewPage CupViewPage;
    public ShopBarItem TopBarItem;

	[HideInInspector]
	public BaseViewPage CurrentViewPage;
    public BaseViewPage SettingViewPage;
    public BaseViewPage FragmentViewPage;
    public FirstIAPPopup FirstIAPViewPage;
    public LeaderboardPopPage LeaderboardPopPage;
    public LeaderboardDetailInfo LeaderboardDetailInfo;
    public PVPRedeemPopPage PVPRedeemPopPage;
    public PVPRulesPopPage PVPRulesPopPage;
    public PVPRecordsPopPage PVPRecordsPopPage;
    public DailyRewardsViewPage dailyPopPage;
    public SweepViewPage SweepViewPage;
    public Lottery.LotteryRewardPage LotteryRewardPage;
    public SyncViewPage SyncViewPage;
    public SevenDayPopup servenDayPopupPage;

	public GameObject MaskClick;
    public GameObject Waiting;
    public ItemPopup itemPopup;

    public AudioClip UIBGAudioClip;

	/// <summary>
	/// Holds pages to return to. Pop pages never go on it; only TranslatePage pushes the page it
	/// leaves, and Start pushes the map in one entry case.
	/// </summary>
	private Stack<BaseViewPage> _pageStack;

	/// <summary>
	/// Found with FindObjectOfType on first use and cached. If the scene has none, an error is
	/// logged and null is returned, and the search runs again on the next access.
	/// </summary>
	public static UIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (UIManager)FindObjectOfType(typeof(UIManager));
				if (instance == null)
				{
					DEBUG.LogError("An instance of " + typeof(UIManager) +
						" is needed in the scene, but there is none.");
				}
			}
			return instance;
		}
	}

	protected static UIManager instance;

	/// <summary>
	/// Does nothing when the target is already the current page or the old page refuses to leave.
	/// Input is blocked for 0.5 s while the new page fades in over 0.25 s; the old page is pushed
	/// so BackPage can return to it.
	/// </summary>
	public void TranslatePage(BaseViewPage oldPage, BaseViewPage newPage)
	{
		if (oldPage.Equals(newPage) || !oldPage.CanTransPage)
		{
			return;
		}
		SetMaskClickTrue();
		Invoke("SetMaskClickFalse", 0.5f);
        newPage.Show(0.25f);
        
		oldPage.Hide();
		_pageStack.Push(oldPage);
		CurrentViewPage = newPage;
	}

	/// <summary>
	/// An empty stack falls back to MainPage, so back always lands somewhere. For example, Main to
	/// Map to Prepare leaves [Main, Map]; back pops Map, and two more backs give Main and then Main
	/// again.
	/// </summary>
	public void BackPage()
	{
		if (!CurrentViewPage.CanTransPage)
		{
			return;
		}
		SetMaskClickTrue();
		Invoke("SetMaskClickFalse", 0.5f);

		CurrentViewPage.Hide();
		if (_pageStack.Count < 1)
		{
			_pageStack.Push(MainPage);
		}
		CurrentViewPage = _pageStack.Pop();
		CurrentViewPage.Show(0.25f);

		// update warehouse model view in case of changing gun advanced level
		if (CurrentViewPage is WarehouseViewPage)
		{
			(CurrentViewPage as WarehouseViewPage).RefreshModelView();
		}
	}

    /// <summary>
    /// Pop pages show at once (duration 0) and are not pushed, so CurrentViewPage and the back
    /// stack stay as they were; the mask lasts only 0.25 s.
    /// </summary>
    public void OpenPopPage(BaseViewPage popPage)
    {
        SetMaskClickTrue();
        Invoke("SetMaskClickFalse", 0.25f);
        popPage.Show(0.0f);
    }
    public void ClosePopPage(BaseViewPage popPage)
    {
        SetMaskClickTrue();
        Invoke("SetMaskClickFalse", 0.25f);
        popPage.Hide();
    }

	/// <summary>
	/// Coroutine that waits 0.25 s before showing a page, so it can fade in after another page has
	/// finished.
	/// </summary>
	private IEnumerator ShowNewPage(BaseViewPage newPage)
	{
		yield return new WaitForSeconds(0.25f);
		newPage.Show(0.25f);
	}

	public void SetMaskClickTrue()
	{
		MaskClick.SetActive(true);
	}

	public void SetMaskClickFalse()
	{
		MaskClick.SetActive(false);
	}

    public void WaitingBegin()
    {
        Waiting.SetActive(true);
    }
    public void WaitingEnd()
    {
        Waiting.SetActive(false);
    }

    /// <summary>
    /// Setup order matters: the stack must exist before the entry switch pushes onto it, and
    /// DeActiveAll hides the pages before the chosen one is shown.
    /// </summary>
    void Start()
    {
        if (!GameManager.VerifySignature())
        {
            Application.Quit();
        }
        _pageStack = new Stack<BaseViewPage>();
        DeActiveAll();
        SetMaskClickFalse();
        Waiting.SetActive(false);
        itemPopup.hideView();
        // uiEntry selects the first page when the menu loads, with 1 map, 2 prepare, 3 warehouse,
        // 4 PVP, 5 base (Jidi), and any other value the main page.
        switch (GlobalSettingManager.Instance.uiEntry)
        {
            case 1:
                MapViewPage.ToNextLevel = true;
                MapViewPage.Show(0);
                CurrentViewPage = MapViewPage;
                break;
            case 2:
                PrepareViewPage.FromViewPage = PrepareViewPage.From.Map;
                PrepareViewPage.Show(0);
                // Entering at prepare puts the map on the stack, so going back from prepare lands
                // on the map and not on MainPage.
                _pageStack.Push(MapViewPage);
                CurrentViewPage = PrepareViewPage;
                break;
            case 3:
                GunModel gunModel = ItemsDataBase.Instance.GetEquipedGuns()[0];
				WarehouseViewPage.FromIndex = 1;
                WarehouseViewPage.Show(0);
                WarehouseViewPage.SetToggle(ItemTypes.PrimaryWeapon);
                CurrentViewPage = WarehouseViewPage;
                break;
            case 4:
                PVPViewPage.Show(0);
                CurrentViewPage = PVPViewPage;
                break;
            case 5:
                JidiViewPage.Show(0);
                CurrentViewPage = JidiViewPage;
                break;
            default:
                MainPage.Show(0);
                CurrentViewPage = MainPage;
                break;
        }
        // Reset so the next load of this scene opens the main page unless the entry is set again.
        GlobalSettingManager.Instance.uiEntry = -1;
        TopBarItem.gameObject.SetActive(true);
        AudioController.Instance.PlayBGM(UIBGAudioClip);

    }

    void DeActiveAll()
    {
        TopBarItem.gameObject.SetActive(true);
        MapViewPage.gameObject.SetActive(false);
        PrepareViewPage.gameObject.SetActive(false);
        WarehouseViewPage.gameObject.SetActive(false);
        MissionViewPage.gameObject.SetActive(false);
        MainPage.gameObject.SetActive(false);
        IapViewPage.gameObject.SetActive(false);
        IapDetailPage.gameObject.SetActive(false);
        PVPViewPage.gameObject.SetActive(false);
        PVPMatchConfirmViewPage.gameObject.SetActive(false);
        JidiViewPage.gameObject.SetActive(false);
        JidiUpgradeViewPage.gameObject.SetActive(false);
        JidiDefenseViewPage.gameObject.SetActive(false);
        JidiMatchConfirmViewPage.gameObject.SetActive(false);
        CupViewPage.gameObject.SetActive(false);
        SettingViewPage.gameObject.SetActive(false);
        FragmentViewPage.gameObject.SetActive(false);
        FirstIAPViewPage.gameObject.SetActive(false);
        LeaderboardPopPage.gameObject.SetActive(false);
        LeaderboardDetailInfo.gameObject.SetActive(false);
        PVPRedeemPopPage.gameObject.SetActive(false);
        PVPRulesPopPage.gameObject.SetActive(false);
        PVPRecordsPopPage.gameObject.SetActive(false);
        servenDayPopupPage.gameObject.SetActive(false);
        dailyPopPage.gameObject.SetActive(false);
        SweepViewPage.gameObject.SetActive(false);
        // Unity's overloaded bool check, so a scene without a sync page skips this line.
        if (SyncViewPage)
        {
            SyncViewPage.gameObject.SetActive(false);
        }
    }

    public void showItemView(Transform notifiObj, string itemName, string itemDesc)
    {
        itemPopup.showView(notifiObj, itemName, itemDesc);
    }

    public void hideItemView()
    {
        itemPopup.hideView();
    }
}

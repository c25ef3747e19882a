/*
 * Drives the main hub page. Its buttons set GameManager.LevelMode and switch to the map, PVP,
 * warehouse, mission, cup or lottery pages, or open popups. Update polls every 30 frames for
 * mission, warehouse, seven-day and daily red dots from ReddotManager, and every 60 frames for the
 * lottery and first-pay markers. The lottery dot uses its own Record instances, which read the
 * same stored free-draw state as the lottery page. A ranking side panel starts with 20 empty rows
 * and gets rows from server JSON callbacks, and a launch interstitial is offered once per run.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MainPage : BasePrimaryViewPage
{
    public GameObject RankGroup;
    public GameObject RankContent;
    public UIGrid RankingGrid;

    /// <summary>
    /// Tracks whether the ranking panel is slid open, so each click reverses the previous move.
    /// </summary>
    private bool _rankShow;
    private uint _maxRank;

    public GameObject FirstBtn;
    public GameObject SecondBtn;
    public GameObject ThirdBtn;
    public GameObject FourthBtn;

    public GameObject FirstPayReddot;
    public GameObject FirstPayPS;
	public GameObject MissionReddot;
	public UILabel MissionReddotLabel;
    public GameObject WarehouseReddot;
    public UILabel WarehouseReddotLabel;

    public GameObject LotteryReddot;
    public UILabel LotteryReddotLabel;

    public GameObject SevenDayReddot;
    public GameObject DailyReddot;

    public UILabel CupLabel;

    /// <summary>
    /// Set on every show and cleared once RefreshDot has run with ReddotManager ready; while it
    /// stays set, Update keeps retrying.
    /// </summary>
    private bool _needRefreshDot = true;

    //Only for test
    public GameObject AddDayButton;

    Lottery.LotteryViewPage.Record silver;
    Lottery.LotteryViewPage.Record gold;



    void Start()
    {
        silver = new Lottery.LotteryViewPage.Record(Lottery.LotteryViewPage.Type.Silver);
        gold = new Lottery.LotteryViewPage.Record(Lottery.LotteryViewPage.Type.Gold);

        RankContent.SetActive(false);
        SecondBtn.SetActive(false);
        // The third button's label is given the dungeon text, matching OnThirdBtnClick.
        ThirdBtn.transform.FindChild("LabelLeft").GetComponent<UILabel>().text = Localization.Get("main-lbl-dungeon");

        CreateEmptyRanking();

        AddDayButton.SetActive(false);

		ItemsDataBase idb = ItemsDataBase.Instance;
    }

    public override void OnShow()
    {
        base.OnShow();
        _needRefreshDot = true;

        // If ReddotManager is not ready yet, the flag stays set and Update refreshes later.
        if (ReddotManager.Instance.IsReady)
        {
            RefreshDot();
            _needRefreshDot = false;
        }

        SevenDayReddot.SetActive(ReddotManager.Instance.SevenDayShowDot);
        DailyReddot.SetActive(ReddotManager.Instance.DailyShowDot);

        // Shows the cup bonus as a percentage; for example, 15 becomes "+15%".
        CupLabel.text = "+" + GameManager.GetCupDamage() + "%";

        // The static flag limits the interstitial to one attempt per app run. The flag is set even
        // when the ad is skipped for the guide or removed ads, so later shows never try again.
        if (!HasShowLauchAd)
        {
            if (!GameManager.IsGuiding && !GameManager.RemoveAds)
            {
                PluginController.Instance.ShowInterstitial(true);
            }
            HasShowLauchAd = true;
        }
    }

    /// <summary>
    /// A count of zero hides a dot; any other count shows the dot with that number.
    /// </summary>
    public void RefreshDot()
    {
		// check mission
        int missionDots = ReddotManager.Instance.CheckMissionReddot(0);
        MissionReddot.SetActive( missionDots != 0);
        MissionReddotLabel.text = missionDots.ToString();

        // check warehouse
        int warehouseDots = ReddotManager.Instance.CheckWarehouseReddot(ItemTypes.Undefine);
        WarehouseReddot.SetActive(warehouseDots != 0);
        WarehouseReddotLabel.text = warehouseDots.ToString();
    }

    private static bool HasShowLauchAd;

    /// <summary>
    /// Shows a badge counting free draws, from 0 to 2, one per lottery kind; zero hides it.
    /// </summary>
    private void RefreshLotteryReddot()
    {
        var free1 = silver.IsFree();
        var free2 = gold.IsFree();
        var count = 0;

        if (free1)
        {
            ++count;
        }
        if (free2)
        {
            ++count;
        }

        if (count > 0)
        {
            LotteryReddot.SetActive(true);
            LotteryReddotLabel.text = count.ToString();
        }
        else
        {
            LotteryReddot.SetActive(false);
        }
    }

    /// <summary>
    /// Each ReddotManager refresh flag is cleared after being applied, so a change is shown once
    /// until ReddotManager raises the flag again.
    /// </summary>
    private void Update()
    {
        if (Time.frameCount % 30 == 0)
        {
            if (_needRefreshDot && ReddotManager.Instance.IsReady)
            {
                RefreshDot();

                _needRefreshDot = false;
            }

            if (ReddotManager.Instance.NeedRefreshSevenDayDot)
            {
                SevenDayReddot.SetActive(ReddotManager.Instance.SevenDayShowDot);
                ReddotManager.Instance.NeedRefreshSevenDayDot = false;
            }

            if (ReddotManager.Instance.NeedRefreshDailyDot)
            {
                DailyReddot.SetActive(ReddotManager.Instance.DailyShowDot);
                ReddotManager.Instance.NeedRefreshDailyDot = false;
            }
        }

        if (Time.frameCount % 60 == 0)
        {
            RefreshLotteryReddot();

            // FirstPayTag 1 shows the dot, and any value other than -1 keeps the effect object
            // visible.
            FirstPayReddot.SetActive(GameManager.FirstPayTag == 1);
            FirstPayPS.SetActive(GameManager.FirstPayTag != -1);
        }
    }

    //onClick event in inspector
    //Debug Only
    public void OnAddDayClick()
    {
        GameManager.ExtraDayCount++;
    }

    public void OnUserDetailClick()
    {
        ShowUserDetail();
    }

    public void OnWeaponClick()
    {
        var gun = ItemsDataBase.Instance.GetEquipedGuns()[0];
        // FromIndex is set before switching pages, and the weapon tab is selected after the
        // warehouse page is shown.
        UIManager.Instance.WarehouseViewPage.FromIndex = 1;
        UIManager.Instance.TranslatePage(this, UIManager.Instance.WarehouseViewPage);
        UIManager.Instance.WarehouseViewPage.SetToggle(ItemTypes.PrimaryWeapon);
    }

    public void OnBtnMissionClick()
    {
        var gun = ItemsDataBase.Instance.GetEquipedGuns()[0];
        UIManager.Instance.WarehouseViewPage.FromIndex = 1;
        UIManager.Instance.TranslatePage(this, UIManager.Instance.MissionViewPage);
    }

    public void OnFirstIapClick()
    {
        UIManager.Instance.FirstIAPViewPage.SetView(true);
        UIManager.Instance.OpenPopPage(UIManager.Instance.FirstIAPViewPage);
    }

    public void OnFirstBtnClick()
    {
        GameManager.LevelMode = GameManager.GameMode.Normal;

        // A current level whose Type is 2 is cleared before the normal-mode map opens.
        if (GameManager.CurrentPlayingLevel != null)
        {
            if (GameManager.CurrentPlayingLevel.Type == 2)
            {
                GameManager.CurrentPlayingLevel = null;
            }
        }
        UIManager.Instance.TranslatePage(this, UIManager.Instance.MapViewPage);

    }

    public void OnSecondBtnClick()
    {
        GameManager.LevelMode = GameManager.GameMode.MultiPlay;

        UIManager.Instance.TranslatePage(this, UIManager.Instance.PVPViewPage);
    }

    /// <summary>
    /// Dungeon and endless modes reuse MapViewPage, which is told apart only by the LevelMode set
    /// just before.
    /// </summary>
    public void OnThirdBtnClick()
    {
        GameManager.LevelMode = GameManager.GameMode.Dungeon;
        UIManager.Instance.TranslatePage(this, UIManager.Instance.MapViewPage);
    }

    public void OnFourthBtnClick()
    {
        GameManager.LevelMode = GameManager.GameMode.Endless;
        UIManager.Instance.TranslatePage(this, UIManager.Instance.MapViewPage);
    }

    public void OnDailyRewardClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.dailyPopPage);
        UIManager.Instance.dailyPopPage.showDailyItems();
    }

    public void OnSevenDaySignInClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.servenDayPopupPage);
        UIManager.Instance.servenDayPopupPage.showSignInItems();
    }

    #region Cup

    public void OnCupButtonClick()
    {
        UIManager.Instance.TranslatePage(this, UIManager.Instance.CupViewPage);
    }

    #endregion

    #region Ranking

    /// <summary>
    /// Slides the panel 0.8 world units right to open and left to close; the two moves must stay
    /// equal so repeated toggles return to the start.
    /// </summary>
    public void OnShowRankingClick()
    {
        if (_rankShow)
        {
            RankGroup.transform.Translate(Vector3.left * 4 / 5, Space.World);
            // Alpha 0.99 vs 1 toggles with the panel.
            GetComponent<UIPanel>().alpha = 1;
            RankContent.SetActive(false);
            _rankShow = false;
        }
        else
        {
            RankGroup.transform.Translate(Vector3.right * 4 / 5, Space.World);
            GetComponent<UIPanel>().alpha = 0.99f;
            RankContent.SetActive(true);
            _rankShow = true;
        }
    }

    /// <summary>
    /// Only a response with status 1 is used, its content parsed as a JSON ranking list. Errors are
    /// logged, and other statuses are dropped without notice.
    /// </summary>
    public void RankingListCallback(WWW www)
    {
        if (www.error != null)
        {
            DEBUG.Log("get group error is :" + www.error);
        }
        else
        {
            ResponseObj ro = JsonMapper.ToObject<ResponseObj>(www.text);

            if (ro.status == 1)
            {
                string rankData = ro.content;
                List<Ranking> ranking = JsonMapper.ToObject<List<Ranking>>(rankData);
                UpdateRanking(ranking);
            }
        }
    }

    /// <summary>
    /// For each entry the prefab is loaded, its labels are set, and AddChild then creates a row
    /// from it, so every row carries the values set just before. Rows are appended after any
    /// existing ones, including the placeholders, and the grid is repositioned once at the end.
    /// </summary>
    public void UpdateRanking(List<Ranking> list)
    {
        DEBUG.Log("ranking count:" + list.Count);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            Ranking item = list[i];

            GameObject itemObj = Resources.Load("RankItem") as GameObject;
            if (itemObj == null) continue;

            UILabel nameLabel =
                itemObj.transform.Find("UserInfo/NameLabel").gameObject.GetComponent<UILabel>();
            UILabel levelLabel =
                itemObj.transform.Find("UserInfo/LevelLabel").gameObject.GetComponent<UILabel>();
            UILabel rankLabel =
                itemObj.transform.Find("UserInfo/RankLabel").gameObject.GetComponent<UILabel>();

            nameLabel.text = item.playerName;
            levelLabel.text = Localization.Format("lb-Lv", item.LV);
            rankLabel.text = Localization.Format("lb-Rank", item.rank);

            if (RankingGrid != null)
            {
                NGUITools.AddChild(RankingGrid.gameObject, itemObj);
            }
        }

        if (RankingGrid != null)
        {
            RankingGrid.repositionNow = true;
            RankingGrid.Reposition();
        }
    }

    /// <summary>
    /// Fills the grid with 20 unlabeled rows so the panel is not empty before data arrives.
    /// </summary>
    public void CreateEmptyRanking()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject itemObj = Resources.Load("RankItem") as GameObject;

            NGUITools.AddChild(RankingGrid.gameObject, itemObj);
        }

        RankingGrid.repositionNow = true;
        RankingGrid.Reposition();
    }

    public void RankInfoCallback(WWW www)
    {
        // The waiting indicator is ended before the error check, so it closes on failure too.
        UIManager.Instance.WaitingEnd();

        if (www.error != null)
        {
            DEBUG.Log("get rank info error is :" + www.error);
        }
        else
        {
            ResponseObj ro = JsonMapper.ToObject<ResponseObj>(www.text);

            if (ro.status == 1)
            {
                string rankData = ro.content;
                PVPRank rank = JsonMapper.ToObject<PVPRank>(rankData);
                // The parsed rank is stored in ServerData before the detail popup opens.
                ServerData.playerPvpRank = rank;


                ShowUserDetail();
            }
        }
    }

    /// <summary>
    /// The popup is filled with the local user's info before it opens.
    /// </summary>
    public void ShowUserDetail()
    {
        UIManager.Instance.LeaderboardDetailInfo.SetLocalUserInfo();
        UIManager.Instance.OpenPopPage(UIManager.Instance.LeaderboardDetailInfo);
    }

    #endregion

    public void OnLotteryClick()
    {
        UIManager.Instance.TranslatePage(this, UIManager.Instance.LotteryViewPage);
    }
}

/*
 * Fills one leaderboard row from a PVPRank and, on click, opens the detail popup and hands it this
 * row's data once a page reports it is shown. A static flag shared by all rows blocks further
 * clicks from the moment one row is clicked until a show event arrives, so only one pending open
 * exists at a time.
 */
using UnityEngine;

public class LeaderboardRowController : MonoBehaviour{

	public UILabel Rank;
	public UISprite Portrait;
	public UILabel Name;
	public UILabel Score;

	/// <summary>
	/// Static, so it is shared by every row instance; Start on any row sets it back to true.
	/// </summary>
	private static bool canClickRow;
	/// <summary>
	/// Scales 0–255 channel values into Unity's 0–1 Color range, e.g. 177 * (1/255) ≈ 0.694.
	/// </summary>
	private float coefficient = 1.0f / 255;
	private PVPRank rankInfo;


	void Start()
	{
		canClickRow = true;
	}

	/// <summary>
	/// When isShowRank is false the rank text becomes "--" but keeps the font size and gradient
	/// chosen by the switch. Name is left unchanged when playerName is null or empty, so the label
	/// keeps whatever it showed before.
	/// </summary>
	public void SetRowValue(bool isShowRank,PVPRank info)
	{
		rankInfo = info;

		switch(info.rank)
		{
		case 1:
			Rank.text = "1st";
			Rank.fontSize = 32;
			Rank.gradientTop = Color.white;
			Rank.gradientBottom = Color.red;
			Rank.applyGradient = true;
			break;
		case 2:
			Rank.text = "2nd";
			Rank.fontSize = 32;
			Rank.applyGradient = true;
			Rank.gradientTop = Color.white;
			Rank.gradientBottom = Color.green;
			break;
		case 3:
			Rank.text = "3rd";
			Rank.fontSize = 32;
			Rank.applyGradient = true;
			Rank.gradientTop = Color.white;
			Rank.gradientBottom = new Color(177.0f * coefficient,107.0f * coefficient,1.0f,1.0f);
			break;
		default:
			// Ranks above 3 use "N0" grouping in the current culture, e.g. 1234 becomes "1,234"
			// where commas group digits.
			Rank.text = info.rank.ToString("N0");
			Rank.fontSize = 24;
			Rank.applyGradient = false;
			break;
		}
		Score.text = info.score.ToString("N0");

		if(!isShowRank)
		{
			Rank.text ="--";
		}

		if(!string.IsNullOrEmpty(info.playerName))
		{
			Name.text = info.playerName;
		}
	}

	public void OnClick()
	{
		if(canClickRow)
		{
			canClickRow = false;
			// The handler is attached before the popup is opened, so a show event raised while
			// opening still reaches it.
			BaseViewPage.OnUIStateChanged+= OnStateChange;
			UIManager.Instance.OpenPopPage(UIManager.Instance.LeaderboardDetailInfo);
		}
	}
	
	private void OnStateChange(bool isShow,BaseViewPage view)
	{
		// Any page's show event triggers this, not only the detail popup; hide events are ignored
		// and leave the handler subscribed. Rank.text is passed as displayed, so a hidden rank
		// arrives as "--".
		if(isShow)
		{
			canClickRow = true;
			BaseViewPage.OnUIStateChanged-= OnStateChange;
			UIManager.Instance.LeaderboardDetailInfo.SetDetailInfo(UIManager.Instance.LeaderboardPopPage.CurrentSelectGroup,Rank.text,rankInfo);
		}
	}
}

/*
 * Requests a rewarded video for the warehouse button and, if the request returns false, shows a
 * localized message.
 */
using belranex.UI;
using UnityEngine;
using UnityEngine.UI;

public class VideoButton : MonoBehaviour
{
	public void OnShowVideo()
	{
		if (!PluginController.Instance.ShowRewardVideo(VideoRewardPlace.BUTTON_WAREHOUSE_AD_UNAVAILABLE))
		{
			UIPopup.ShowMessage(Localization.Get("msg-Video-Not-Loaded"), popupResult => { }, null);
		}
	}
}

/*
 * Fills one cup entry with an icon and up to four level marks taken from level, plus bonus texts
 * computed as level times GameManager.CupPreDemage. The help panel toggles on press and release.
 */
using UnityEngine;

public class CupViewItem : MonoBehaviour {
    public UISprite Icon;
    public UILabel Title;
    public UILabel Demage;
    public UILabel NextDemage;
    public UILabel Progress;

    public GameObject L1;
    public GameObject L2;
    public GameObject L3;
    public GameObject L4;

    public GameObject HelpInfo;
    public UILabel InfoLabel;

    public void SetValue(int level, string title) {
        HelpInfo.SetActive(false);
        // title must contain '_'. The part before it is shown, and the part after it picks the
        // localization keys. With level 2 and a CupPreDemage of 5, the bonus reads +10% and the
        // next one 15. At level 4 the next-bonus label is hidden.
        string[] res = title.Split('_');
        Icon.spriteName = "cup_icon_" + level;
        Title.text = res[0];
        Demage.text = "+" + (level * GameManager.CupPreDemage) + "%";
        NextDemage.text = string.Format(Localization.Get("lb-cup-next"), ((level + 1) * GameManager.CupPreDemage));
        Progress.text = string.Format(Localization.Get("cup-item-process-" + res[1]), level, 4f * GameManager.CupPreDemage);
        InfoLabel.text = string.Format(Localization.Get("cup-item-desc-" + res[1]));
        L1.SetActive(level > 0);
        L2.SetActive(level > 1);
        L3.SetActive(level > 2);
        L4.SetActive(level > 3);

        NextDemage.gameObject.SetActive(level < 4);
        
    }

    public void OnInfoBegin() {
        HelpInfo.SetActive(true);
    }

    public void OnInfoEnd() {
        HelpInfo.SetActive(false);
    }

	
}

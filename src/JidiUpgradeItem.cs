/*
 * One upgrade row for a single upgrade kind. SetValue shows the level, the current and next value
 * and the price, and remembers the type and level. A click passes those remembered values to the
 * list manager's UpgradeLevel.
 */
using UnityEngine;

public class JidiUpgradeItem : MonoBehaviour 
{
    public UILabel LevelLabel;
    public UILabel BeforeLabel;
    public UILabel AfterLabel;
    public UILabel PriceLabel;

    public GameObject UpgradeLevel;

    private JidiUpgradeTypeDefine _type;
    private int _level;

    public void SetValue(JidiUpgradeTypeDefine type, int level, int before, int after, int price)
    {
        _type = type;
        _level = level;
        LevelLabel.text = "Lv:"+level;
        PriceLabel.text = price.ToString();

        // Hp and Attack are shown as percentages and the crystal values as plain numbers. A type
        // outside these four leaves the before and after labels unchanged.
        switch(type)
        {
            case JidiUpgradeTypeDefine.Hp:
                BeforeLabel.text = before.ToString() + "%";
                AfterLabel.text = after.ToString() + "%";
                break;
            case JidiUpgradeTypeDefine.Attack:   
                BeforeLabel.text = before.ToString() + "%";
                AfterLabel.text = after.ToString() + "%";
                break;
            case JidiUpgradeTypeDefine.CrystalSpeed:     
                BeforeLabel.text = before.ToString();
                AfterLabel.text = after.ToString();
                break;
            case JidiUpgradeTypeDefine.CrystalSlot:     
                BeforeLabel.text = before.ToString();
                AfterLabel.text = after.ToString();
                break;
        }

        // An after value of -1 means there is no next level or the map is not enabled, as
        // JidiUpgradeListManager passes it. That case hides the upgrade control.
        UpgradeLevel.SetActive(after != -1);

    }

    /// <summary>
    /// Uses the type and level from the last SetValue, so the level sent is the one displayed.
    /// </summary>
    public void OnUpgradeButtonClick()
    {
        UIManager.Instance.JidiUpgradeViewPage.JidiUpgradeListManager.UpgradeLevel(_type, _level);
    }


}

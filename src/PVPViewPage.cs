using UnityEngine;

/// <summary>
/// The player-against-player menu: the base, the leaderboard, the battle records and the coin shop.
/// </summary>
public class PVPViewPage : BasePrimaryViewPage
{
    public void OnJidiButtonClick()
    {
        UIManager.Instance.TranslatePage(this, UIManager.Instance.JidiViewPage);
    }

    public void OnLeaderboardButtonClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.LeaderboardPopPage);
    }

    public void OnRecordsButtonClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.PVPRecordsPopPage);
    }

    public void OnRedeemButtonClick()
    {
        UIManager.Instance.OpenPopPage(UIManager.Instance.PVPRedeemPopPage);
    }

    /// <summary>
    /// Takes the rows of a list back to the UI pool.
    /// </summary>
    public static void ClearRows(UIGrid list)
    {
        while (list.transform.childCount > 0)
        {
            GameObject row = list.transform.GetChild(0).gameObject;
            row.transform.SetParent(null);
            UIPrefabPoolManager.Despawn(row);
        }
    }

    /// <summary>
    /// A new row at the end of a list, from the UI pool's prefab of that name.
    /// </summary>
    public static T AddRow<T>(UIGrid list, string prefabName) where T : Component
    {
        GameObject row = UIPrefabPoolManager.Spawn(prefabName);
        row.transform.SetParent(list.transform);
        row.transform.localScale = Vector3.one;
        row.SetActive(true);
        list.repositionNow = true;
        return row.GetComponent<T>();
    }
}

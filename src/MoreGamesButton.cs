/*
 * Button handler that asks PluginController to show more games.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour
{    
    public void OnShowMoreGames()
    {
        PluginController.Instance.ShowMoreGames();
    }
    
}

using Assets._Assets_.Scripts.Server;
using LitJson;
using UnityEngine;

/// <summary>
/// The result of a base battle: the victory or the defeat panel. The result goes to the game
/// server, which answers the player's new standing.
/// </summary>
public class JidiResultController : MonoBehaviour
{
    public GameObject Victory;

    public GameObject Lose;

    public void DoPVPResult(bool victory)
    {
        Victory.SetActive(victory);
        Lose.SetActive(!victory);

        JidiUploadModel upload = new JidiUploadModel();
        upload.jidiId = GlobalSettingManager.Instance.JidiAgainst.model.id;
        upload.result = victory ? 1 : 0;
        NetManager.Instance.uploadJidiResult(upload, uploadJidiResultCallback);
    }

    public void uploadJidiResultCallback(WWW www)
    {
        if (www.error != null)
        {
            DEBUG.Log("upload jidi result error is :" + www.error);
            return;
        }
        ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
        if (response.status == 1)
        {
            ServerData.playerPvpRank = JsonMapper.ToObject<PVPRank>(response.content);
        }
    }

    /// <summary>
    /// Back to the menu, which opens on the base page.
    /// </summary>
    public void OnBackButtonClick()
    {
        GlobalSettingManager.Instance.uiEntry = 5;
        GamingManager.Instance.Menu();
    }
}

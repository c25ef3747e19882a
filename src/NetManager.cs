/*
 * Sends the client's HTTP calls to the account, data and game servers. Each request method builds
 * a URL from a ServerConstants base, usually adding Account.Instance.id and token plus query
 * values, turns any model into JSON with LitJson, and starts the restJson coroutine on this
 * MonoBehaviour. restJson sends a GET when there is no body and a JSON POST otherwise, waits for
 * the WWW to finish and passes it to the caller's ServerCallback. Methods reading Account.Instance
 * need its id and token set first, and requests are not queued, so callbacks run in whatever order
 * replies finish.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Assets._Assets_.Scripts.Server;


/// <summary>
/// As a MonoBehaviour this object owns every coroutine it starts; deactivating or destroying its
/// GameObject stops a request in flight, and that request's callback is then not called.
/// </summary>
public class NetManager: MonoBehaviour
{
    /// <summary>
    /// Looked up through Singleton&lt;NetManager&gt; on each access rather than cached in this
    /// class.
    /// </summary>
    public static NetManager Instance {
        get { return Singleton<NetManager>.Instance; }
    }

    /// <summary>
    /// Built once when the class is first initialized, so a later change to
    /// ServerConstants.FPSServerBaseUrl does not reach this URL or dataUrl.
    /// </summary>
    public static string accountUrl = ServerConstants.GetFPSServerBaseUrl () + "auth";
    /// <summary>
    /// Used only by getAccountData and uploadAccountData.
    /// </summary>
    public static string dataUrl = ServerConstants.GetFPSServerBaseUrl () + "data";

    public void Test ()
    {
        DEBUG.Log (gameObject.name);
    }

    /// <summary>
    /// All values are concatenated without URL escaping, so preids must already be in query-safe
    /// form; with no body this goes out as a GET.
    /// </summary>
    public void getJidiAgainstPlayers (uint rankId, int score, string preids, int pvpGroup, ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/against?rankid=" + rankId + "&score=" + score + "&preids=" + preids + "&pvpgroup=" + pvpGroup + "&token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }
    /// <summary>
    /// The whole JidiServerData is posted as JSON, and jidiModel.model.id picks the path segment; a
    /// null model throws here, before any request starts, so the callback is not called.
    /// </summary>
    public void upgradeJidiLevel (JidiServerData jidiModel, string type, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (jidiModel);
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/upgrade/" + jidiModel.model.id + "?type=" + type + "&token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    /// <summary>
    /// Posts the upload model to the jidi result path; unlike the calls around it, no model id goes
    /// in the path.
    /// </summary>
    public void uploadJidiResult (JidiUploadModel uploadModel, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (uploadModel);
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/result?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    /// <summary>
    /// Same pattern as upgradeJidiLevel with a crystal action segment; enable, buy and update below
    /// differ only in that segment, and update has none.
    /// </summary>
    public void getJidiDataCrystal (JidiServerData jidiModel, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (jidiModel);
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/crystal/" + jidiModel.model.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    public void enableJidiData (JidiServerData jidiModel, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (jidiModel);
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/enable/" + jidiModel.model.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    public void buyJidiData (JidiServerData jidiModel, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (jidiModel);
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/buy/" + jidiModel.model.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    public void updateJidiData (JidiServerData jidiModel, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (jidiModel);
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "/" + jidiModel.model.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    /// <summary>
    /// No body, so restJson issues a GET; the same holds for every method in this class that passes
    /// null.
    /// </summary>
    public void getUserJidiData (ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "jidi/" + Account.Instance.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getPvpRecordList (ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "pvp/" + Account.Instance.id + "/records?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    /// <summary>
    /// Same query layout as getJidiAgainstPlayers, but under the pvp path.
    /// </summary>
    public void getPvpAgainstPlayers (uint rankId, int score, string preids, int pvpGroup, ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "pvp/" + Account.Instance.id + "/against?rankid=" + rankId + "&score=" + score + "&preids=" + preids + "&pvpgroup=" + pvpGroup + "&token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getPvpRankListByType (int pvpGroup, ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "pvp/" + Account.Instance.id + "/ranklist?pvpgroup=" + pvpGroup + "&token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getUserPvpRank (ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "pvp/" + Account.Instance.id + "/rank?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    /// <summary>
    /// Posts the AccountGeneral changes as JSON for the player in Account.Instance.
    /// </summary>
    public void updateAccountGeneralChanges (AccountGeneral generalChanges, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (generalChanges);
        string url = ServerConstants.GameServerBaseUrl + "users/" + Account.Instance.id + "/general?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    public void getRankingList (uint maxRank, ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "ranking/" + Account.Instance.id + "?maxrank=" + maxRank + "&token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getMapInfo (ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "map/" + Account.Instance.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getItemInfo (ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "item/" + Account.Instance.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void updateEquipment (Equipment data, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (data);
        string url = ServerConstants.GameServerBaseUrl + "equipment/" + Account.Instance.id + "?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    /// <summary>
    /// The player id in the path is Account.Instance.id, while upload.playerId and groupId travel
    /// separately in the JSON body.
    /// </summary>
    public void uploadMapResult (MapUpload upload, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (upload);
        string url = ServerConstants.GameServerBaseUrl + "map/" + Account.Instance.id + "/result?token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    /// <summary>
    /// Unlike the methods above, takes the player id, token and group id as arguments rather than
    /// reading Account.Instance, so it does not depend on that object being filled.
    /// </summary>
    public void getServerData (uint groupId, uint playerId, string token, ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "users/" + playerId + "/all?token=" + token + "&groupid=" + groupId;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getAccountGeneral (uint groupId, uint playerId, string token, ServerCallback callback)
    {
        string url = ServerConstants.GameServerBaseUrl + "users/" + playerId + "?token=" + token + "&groupid=" + groupId;
        StartCoroutine (restJson (url, null, callback));
    }

    /// <summary>
    /// login posts the account as JSON to auth/code and userRegist to auth/regist, both through
    /// registerOrLogin.
    /// </summary>
    public void login (Account account, ServerCallback callback)
    {
        registerOrLogin ("/code", account, callback);
    }
    
    public void userRegist (Account account, ServerCallback callback)
    {
        registerOrLogin ("/regist", account, callback);
    }

    /// <summary>
    /// The code is appended without escaping; loginToServer then adds a placeholder body, so the
    /// request goes as a POST even though its data sits in the query.
    /// </summary>
    public void codeLogin (string code, ServerCallback callback)
    {
        loginToServer (accountUrl + "/login?code=" + code, callback);
    }

    /// <summary>
    /// Posts the whole Account as JSON to auth/update; no token is added to the URL here.
    /// </summary>
    public void updateAccount (Account account, ServerCallback callback)
    {
        string url = accountUrl + "/update";
        string jsonStr = JsonMapper.ToJson (account);
        StartCoroutine (restJson (url, jsonStr, callback));
    }
    
    /// <summary>
    /// The token travels only in the query; getGroupList below uses the area path in the same way.
    /// </summary>
    public void getServerList (string token, ServerCallback callback)
    {
        string url = accountUrl + "/server?token=" + token;
        StartCoroutine (restJson (url, null, callback));
    }

    public void getGroupList (string token, ServerCallback callback)
    {
        string url = accountUrl + "/area?token=" + token;
        StartCoroutine (restJson (url, null, callback));
    }

    /// <summary>
    /// action must start with '/' because accountUrl ends in "auth" with no slash: "/code" gives
    /// …auth/code, while "code" would give …authcode.
    /// </summary>
    public void registerOrLogin (string action, Account data, ServerCallback callback)
    {
        string url = accountUrl + action;
        string registstring = JsonMapper.ToJson (data);
        StartCoroutine (restJson (url, registstring, callback));
    }

    /// <summary>
    /// The literal "Login" is a non-null body, which forces restJson's POST branch with a JSON
    /// content type even though the text is not JSON.
    /// </summary>
    public void loginToServer (string url, ServerCallback callback)
    {
        StartCoroutine (restJson (url, "Login", callback));
    }

    /// <summary>
    /// Runs one request per call and invokes the callback once the WWW finishes, whether it
    /// succeeded or not; it never inspects the result, so the callback must check the WWW's error
    /// and text itself.
    /// </summary>
    public IEnumerator restJson (string url, string jsonString, ServerCallback callback)
    {

        WWW www;

        if (jsonString == null) {
            www = new WWW (url);
            yield return www;
        }
        else {

            // UTF-8 bytes keep non-ASCII text intact, and giving WWW post data makes it send a
            // POST.
            byte[] datas = System.Text.Encoding.UTF8.GetBytes (jsonString);
            Dictionary<string, string> HeaderList = new Dictionary<string, string> ();
            HeaderList.Add ("Content-Type", "application/json");
            www = new WWW (url, datas, HeaderList);
            yield return www;
        }
        // Reached only after the yield has waited for the request to finish; a null callback
        // throws at this point.
        callback (www);
    }

    /// <summary>
    /// srcId, both ranks and pvpGroup go in the query and the PVPResult in the body; srcId is an
    /// int here, while PVPResult.srcId is a uint.
    /// </summary>
    public void uploadPvpResult (PVPResult pvpResult, int srcId, int srcRank, int targetRank, int pvpGroup, ServerCallback callback)
    {
        string msg = JsonMapper.ToJson (pvpResult);
        string url = ServerConstants.GameServerBaseUrl + "pvp/" + Account.Instance.id + "/result?srcid=" + srcId + "&srcrank=" + srcRank + "&targetrank=" + targetRank + "&pvpgroup=" + pvpGroup + "&token=" + Account.Instance.token;
        StartCoroutine (restJson (url, msg, callback));
    }

    /// <summary>
    /// Data server call keyed by userId in the path, with no token in the URL.
    /// </summary>
    public void getAccountData (string userId, ServerCallback callback)
    {
        string getUrl = dataUrl + "/" + userId + "/getdata";
        StartCoroutine (restJson (getUrl, null, callback));
    }

    /// <summary>
    /// Serializes twice: the UploadData becomes a JSON string stored in UserData.data, and that
    /// wrapper is serialized again. The body is therefore an object whose data field holds the
    /// inner JSON as escaped text, with id and userId left at 0.
    /// </summary>
    public void uploadAccountData (string userId, UploadData data, ServerCallback callback)
    {
        string uploadString = JsonMapper.ToJson (data);

        UserData userData = new UserData ();
        userData.data = uploadString;

        string sendString = JsonMapper.ToJson (userData);

        string uploadUrl = dataUrl + "/" + userId + "/savedata";

        StartCoroutine (restJson (uploadUrl, sendString, callback));
    }
}

/*
 * Sends account-server requests (login, registration, code login, account update, server and group
 * lists) plus two game-server user queries. Each one builds a URL and starts a private restJson
 * coroutine on this MonoBehaviour. It matches the same-named NetManager methods, except that
 * accountUrl is built from the login server base and restJson is private, so other classes reach
 * requests only through the public methods. None of its methods read Account.Instance; ids and
 * tokens always come in as arguments.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Assets._Assets_.Scripts.Server;

public class ServerAccountApiUtil: MonoBehaviour
{
    /// <summary>
    /// Set once at type initialization from GetLoginServerBaseUrl plus "auth" with no trailing
    /// slash, so each action passed to registerOrLogin must start with '/'.
    /// </summary>
    public static string accountUrl = ServerConstants.GetLoginServerBaseUrl () + "auth";

    /// <summary>
    /// Game-server call: it uses ServerConstants.GameServerBaseUrl directly, not accountUrl, with
    /// the token and group id in the query.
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

    public void login (Account account, ServerCallback callback)
    {
        registerOrLogin ("/code", account, callback);
    }

    public void userRegist (Account account, ServerCallback callback)
    {
        registerOrLogin ("/regist", account, callback);
    }

    /// <summary>
    /// The code is appended as is; loginToServer's placeholder body turns this into a POST.
    /// </summary>
    public void codeLogin (string code, ServerCallback callback)
    {
        loginToServer (accountUrl + "/login?code=" + code, callback);
    }

    public void updateAccount (Account account, ServerCallback callback)
    {
        string url = accountUrl + "/update";
        string jsonStr = JsonMapper.ToJson (account);
        StartCoroutine (restJson (url, jsonStr, callback));
    }
    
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
    /// Example: action "/regist" yields the login base plus "auth/regist", with the account as the
    /// JSON body.
    /// </summary>
    public void registerOrLogin (string action, Account data, ServerCallback callback)
    {
        string url = accountUrl + action;
        string registstring = JsonMapper.ToJson (data);
        StartCoroutine (restJson (url, registstring, callback));
    }

    /// <summary>
    /// The non-null body "Login" is what sends restJson down its POST branch.
    /// </summary>
    public void loginToServer (string url, ServerCallback callback)
    {
        StartCoroutine (restJson (url, "Login", callback));
    }

    /// <summary>
    /// Sends a GET when jsonString is null and a JSON POST otherwise; the callback gets the
    /// finished WWW and must read the result and any error itself.
    /// </summary>
    private IEnumerator restJson (string url, string jsonString, ServerCallback callback)
    {
        
        WWW www;
        
        if (jsonString == null) 
        {
            www = new WWW (url);
            yield return www;
        }
        else 
        {
            byte[] datas = System.Text.Encoding.UTF8.GetBytes (jsonString);
            Dictionary<string, string> HeaderList = new Dictionary<string, string> ();
            HeaderList.Add ("Content-Type", "application/json");
            www = new WWW (url, datas, HeaderList);
            yield return www;
        }
        // Runs only after the request completes; a null callback throws here.
        callback (www);
    }
}

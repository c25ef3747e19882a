// Stand-in for the game's login, game and data servers: answers the REST paths the game calls, keeping everything in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// One HTTP listener on 127.0.0.1 serves the three servers under their own path:
/// LoginServer/rest/100/, FPSGameServer/rest/100/ and FPSServer/rest/100/. Every reply is the
/// game's envelope {"status","errorMessage","content","errorCode"}, whose content is JSON written
/// into a string.
/// </summary>
public class GameServer : IDisposable
{
    readonly HttpListener _listener = new HttpListener();
    readonly Thread _thread;
    readonly object _lock = new object();

    // Accounts and their login codes and tokens.
    readonly Dictionary<uint, JsonObject> _accounts = new Dictionary<uint, JsonObject>();
    readonly Dictionary<string, uint> _codes = new Dictionary<string, uint>();
    uint _nextAccountId = 1;

    // Server groups and the servers they run on.
    readonly JsonArray _servers = new JsonArray(
        new JsonObject { ["id"] = 1, ["serverName"] = "S1", ["ipAddress"] = "127.0.0.1", ["status"] = true, ["notes"] = "", ["groupCount"] = 2 });
    readonly JsonArray _groups = new JsonArray(
        new JsonObject { ["id"] = 1, ["serverId"] = 1, ["groupName"] = "G1", ["status"] = true, ["notes"] = "", ["userCount"] = 0 },
        new JsonObject { ["id"] = 2, ["serverId"] = 1, ["groupName"] = "G2", ["status"] = true, ["notes"] = "", ["userCount"] = 0 });

    // Each player's backed-up data (a UserData object).
    readonly Dictionary<uint, JsonObject> _savedData = new Dictionary<uint, JsonObject>();

    // Each player's equipment groups (one per item type) and level progress (one map per chapter).
    readonly Dictionary<uint, JsonArray> _equipment = new Dictionary<uint, JsonArray>();
    readonly Dictionary<uint, JsonArray> _maps = new Dictionary<uint, JsonArray>();

    /// <summary>What the game sent last, by path without its ids (e.g. "POST map/result").</summary>
    public readonly Dictionary<string, JsonNode> Received = new Dictionary<string, JsonNode>();

    public int Port { get; private set; }
    public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
    public string LoginServerBaseUrl { get { return BaseUrl + "LoginServer/rest/100/"; } }
    public string GameServerBaseUrl { get { return BaseUrl + "FPSGameServer/rest/100/"; } }
    public string FPSServerBaseUrl { get { return BaseUrl + "FPSServer/rest/100/"; } }

    /// <summary>Starts listening at the port; port 0 picks a free one.</summary>
    public GameServer(int port = 0)
    {
        Port = port == 0 ? FreePort() : port;
        _listener.Prefixes.Add(BaseUrl);
        _listener.Start();
        _thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        _thread.Start();
    }

    static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public void Dispose()
    {
        try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
    }

    void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = _listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        string body;
        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        string reply;
        try
        {
            lock (_lock) reply = Route(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.QueryString, body);
        }
        catch (Exception e)
        {
            reply = Error("server-error", e.Message);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
        context.Response.StatusCode = reply == null ? 404 : 200;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    // --- The envelope
    static string Ok(JsonNode content)
    {
        return new JsonObject { ["status"] = 1, ["errorMessage"] = null, ["content"] = content == null ? "null" : content.ToJsonString(), ["errorCode"] = null }.ToJsonString();
    }

    static string Error(string errorCode, string errorMessage)
    {
        return new JsonObject { ["status"] = 0, ["errorMessage"] = errorMessage, ["content"] = null, ["errorCode"] = errorCode }.ToJsonString();
    }

    static JsonObject Parse(string body)
    {
        return string.IsNullOrEmpty(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? new JsonObject();
    }

    static uint Uint(JsonNode node)
    {
        return node == null ? 0 : node.GetValue<uint>();
    }

    string Route(string method, string path, System.Collections.Specialized.NameValueCollection query, string body)
    {
        string[] parts = path.Trim('/').Split('/');
        // parts: <server>, "rest", "100", ...
        if (parts.Length < 4 || parts[1] != "rest") return null;
        string[] rest = parts.Skip(3).ToArray();
        string key = method + " " + string.Join("/", rest.Where(p => !p.All(char.IsDigit)));
        if (body.Length > 0 && (body[0] == '{' || body[0] == '[')) Received[key] = JsonNode.Parse(body);
        switch (key)
        {
            case "POST auth/regist": return Register(Parse(body));
            case "POST auth/code": return Code(Parse(body));
            case "POST auth/login": return Login(query["code"]);
            case "POST auth/update": return UpdateAccount(Parse(body));
            case "GET auth/area": return Authorized(query["token"]) ? Ok(_groups) : Error("invalid-token", "Invalid token");
            case "GET auth/server": return Authorized(query["token"]) ? Ok(_servers) : Error("invalid-token", "Invalid token");
            case "POST data/savedata": return SaveData(uint.Parse(rest[1]), Parse(body));
            case "GET data/getdata": return GetData(uint.Parse(rest[1]));
        }
        // The game server's paths start with the account id and carry its token.
        uint player = rest.Length > 1 && rest[1].All(char.IsDigit) ? uint.Parse(rest[1]) : 0;
        JsonObject owner;
        if (!_accounts.TryGetValue(player, out owner) || query["token"] == null || (string)owner["token"] != query["token"]) return Error("invalid-token", "Invalid token");
        switch (key)
        {
            case "POST equipment": return UpdateEquipment(player, Parse(body));
            case "POST map/result": return MapResult(player, Parse(body));
        }
        return null;
    }

    bool Authorized(string token)
    {
        return token != null && _accounts.Values.Any(a => (string)a["token"] == token);
    }

    // --- Accounts
    /// <summary>Stores a new account (a guest when it has no name) and answers a login code.</summary>
    string Register(JsonObject sent)
    {
        string name = (string)sent["userName"];
        if (name != null && _accounts.Values.Any(a => (string)a["userName"] == name)) return Error("user-exists", "The user name is taken");
        uint id = _nextAccountId++;
        var account = new JsonObject
        {
            ["id"] = id,
            ["userName"] = name ?? "guest" + id,
            ["password"] = (string)sent["password"],
            ["appName"] = (string)sent["appName"],
            ["token"] = null
        };
        _accounts[id] = account;
        return Ok(JsonValue.Create(NewCode(id)));
    }

    /// <summary>A login code for an account known by its name and password hash, or by its id and token.</summary>
    string Code(JsonObject sent)
    {
        JsonObject account = null;
        uint id = Uint(sent["id"]);
        string token = (string)sent["token"];
        if (id != 0 && token != null && _accounts.TryGetValue(id, out account) && (string)account["token"] == token)
            return Ok(JsonValue.Create(NewCode(id)));
        string name = (string)sent["userName"];
        account = _accounts.Values.FirstOrDefault(a => (string)a["userName"] == name);
        if (account == null || (string)account["password"] != (string)sent["password"]) return Error("wrong-password", "Wrong user name or password");
        return Ok(JsonValue.Create(NewCode(Uint(account["id"]))));
    }

    string NewCode(uint id)
    {
        string code = Guid.NewGuid().ToString("N").Substring(0, 12);
        _codes[code] = id;
        return code;
    }

    /// <summary>Trades a code for the account, with a new token.</summary>
    string Login(string code)
    {
        uint id;
        if (code == null || !_codes.TryGetValue(code, out id)) return Error("invalid-code", "Invalid login code");
        _codes.Remove(code);
        var account = _accounts[id];
        account["token"] = Guid.NewGuid().ToString("N");
        var reply = (JsonObject)account.DeepClone();
        reply.Remove("password");
        return Ok(reply);
    }

    /// <summary>Gives the account known by its id and token the name and password hash it was sent.</summary>
    string UpdateAccount(JsonObject sent)
    {
        JsonObject account;
        if (!_accounts.TryGetValue(Uint(sent["id"]), out account) || (string)account["token"] != (string)sent["token"]) return Error("invalid-token", "Invalid token");
        string name = (string)sent["userName"];
        if (name != null && _accounts.Values.Any(a => a != account && (string)a["userName"] == name)) return Error("user-exists", "The user name is taken");
        if (name != null) account["userName"] = name;
        if (sent["password"] != null) account["password"] = (string)sent["password"];
        var reply = (JsonObject)account.DeepClone();
        reply.Remove("password");
        return Ok(reply);
    }

    // --- Backup
    string SaveData(uint userId, JsonObject userData)
    {
        if (!_accounts.ContainsKey(userId)) return Error("no-user", "Unknown user");
        userData["id"] = userId;
        userData["userId"] = userId;
        _savedData[userId] = userData;
        return Ok(userData);
    }

    string GetData(uint userId)
    {
        JsonObject userData;
        return Ok(_savedData.TryGetValue(userId, out userData) ? userData : null);
    }

    // --- Equipment and levels
    JsonArray Of(Dictionary<uint, JsonArray> store, uint player)
    {
        JsonArray list;
        if (!store.TryGetValue(player, out list)) store[player] = list = new JsonArray();
        return list;
    }

    static JsonObject Find(JsonArray list, Func<JsonObject, bool> match)
    {
        return list.OfType<JsonObject>().FirstOrDefault(match);
    }

    /// <summary>Keeps the items sent in the player's group of their type, and answers the whole group.</summary>
    string UpdateEquipment(uint player, JsonObject sent)
    {
        int type = (int)sent["itemType"];
        JsonArray groups = Of(_equipment, player);
        JsonObject group = Find(groups, g => (int)g["itemType"] == type);
        if (group == null) groups.Add(group = new JsonObject { ["itemType"] = type, ["playerId"] = player, ["items"] = new JsonArray() });
        var items = (JsonArray)group["items"];
        foreach (JsonObject item in (JsonArray)sent["items"] ?? new JsonArray())
        {
            items.Remove(Find(items, i => (string)i["key"] == (string)item["key"]));
            items.Add(item.DeepClone());
        }
        return Ok(group);
    }

    /// <summary>Keeps a won level's best stars and done missions in its chapter, and answers the player's
    /// levels and equipment.</summary>
    string MapResult(uint player, JsonObject sent)
    {
        JsonArray maps = Of(_maps, player);
        if ((int)sent["result"] == 1)
        {
            int chapter = (int)sent["chapter"], level = (int)sent["mapLevel"], type = (int)sent["mapType"];
            JsonObject map = Find(maps, m => (int)m["chapter"] == chapter);
            if (map == null) maps.Add(map = new JsonObject { ["id"] = maps.Count + 1, ["playerId"] = player, ["groupId"] = (uint)sent["groupId"], ["chapter"] = chapter, ["sections"] = new JsonArray() });
            var sections = (JsonArray)map["sections"];
            JsonObject section = Find(sections, s => (int)s["level"] == level && (int)s["type"] == type);
            if (section == null) sections.Add(section = new JsonObject { ["level"] = level, ["star"] = 0, ["isLock"] = false, ["type"] = type, ["mission"] = new JsonArray() });
            section["star"] = Math.Max((int)section["star"], (int)sent["star"]);
            var missions = (JsonArray)section["mission"];
            var sentMissions = (JsonArray)sent["mission"] ?? new JsonArray();
            for (int i = 0; i < sentMissions.Count; i++)
            {
                if (i == missions.Count) missions.Add(0);
                if ((int)sentMissions[i] == 1) missions[i] = 1;
            }
        }
        return Ok(new JsonObject { ["mapList"] = maps.DeepClone(), ["equipmentList"] = Of(_equipment, player).DeepClone() });
    }
}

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

    // Each player's six bases (JidiServerData objects), crystals, PVP standing and battle records.
    readonly Dictionary<uint, JsonArray> _bases = new Dictionary<uint, JsonArray>();
    readonly Dictionary<uint, int> _crystals = new Dictionary<uint, int>();
    readonly Dictionary<uint, JsonObject> _ranks = new Dictionary<uint, JsonObject>();
    readonly Dictionary<uint, JsonArray> _records = new Dictionary<uint, JsonArray>();
    uint _nextBaseId = 1, _nextRecordId = 1;

    /// <summary>The crystals a player starts with; the first base comes bought and in use.</summary>
    public const int StartCrystals = 5000;

    /// <summary>A PVP player's score at the start, and what a battle's winner takes from the loser.</summary>
    public const int StartScore = 1000, ScoreChange = 10;

    /// <summary>The PVP coins a battle's winner earns.</summary>
    public const int WinCoins = 10;

    // The game's data: the base prices (schema JidiInfo) and upgrade prices (JidiLevelInfo) come from it.
    static readonly JsonObject GameData = LoadGameData();

    // The base upgrades the game asks for by name, and the level each raises.
    static readonly Dictionary<string, string> LevelFields = new Dictionary<string, string>
    {
        { "hpLevel", "hpLevelId" }, { "attackLevel", "attackLevelId" }, { "crystalSpeedLevel", "crystalSpeedLevelId" }, { "crystalSlotUpperLimit", "crystalSlotUpperLimitId" }
    };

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
            case "GET jidi": return Ok(Bases(player));
            case "POST jidi": return SaveDefenders(player, Id(rest), Parse(body));
            case "GET users/all": return AllData(player, query["groupid"]);
            case "POST jidi/buy": return Buy(player, Id(rest));
            case "POST jidi/enable": return Enable(player, Id(rest));
            case "POST jidi/upgrade": return Upgrade(player, Id(rest), query["type"]);
            case "GET jidi/against": return JidiAgainst(player, query);
            case "POST jidi/result": return JidiResult(player, Parse(body));
            case "GET pvp/against": return Ok(new JsonArray(Opponents(player, query).Select(p => (JsonNode)PlayerInfo(p)).ToArray()));
            case "GET pvp/rank": return Ok(Rank(player).DeepClone());
            case "GET pvp/ranklist": return RankList(int.Parse(query["pvpgroup"] ?? "0"));
            case "GET pvp/records": return Ok(Of(_records, player));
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
        _equipment[id] = NewGear(id);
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

    /// <summary>Gives the account known by its id and token the name, password hash and server group it was sent.</summary>
    string UpdateAccount(JsonObject sent)
    {
        JsonObject account;
        if (!_accounts.TryGetValue(Uint(sent["id"]), out account) || (string)account["token"] != (string)sent["token"]) return Error("invalid-token", "Invalid token");
        string name = (string)sent["userName"];
        if (name != null && _accounts.Values.Any(a => a != account && (string)a["userName"] == name)) return Error("user-exists", "The user name is taken");
        uint group = Uint(sent["groupId"]);
        if (group != 0 && Find(_groups, g => (int)g["id"] == group) == null) return Error("no-group", "Unknown server group");
        if (name != null) account["userName"] = name;
        if (sent["password"] != null) account["password"] = (string)sent["password"];
        if (group != 0) account["groupId"] = group;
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

    // The item types' schemas in the game's data, by ItemTypes value; a weapon's own Type tells primary from secondary.
    static readonly string[] GearSchemas = { "Weapon", "Weapon", "Armor", "Ally", "Item" };

    // The server's fields of an item, and the game data's fields of a fresh install they start from.
    static readonly Dictionary<string, string> GearFields = new Dictionary<string, string>
    {
        { "isPurchased", "IsPurchased" }, { "idxEquipped", "IdxEquiped" }, { "soulLevel", "CurrentAdvancedLevel" }, { "soulGem", "CurrentFragments" },
        { "itemsStock", "ItemsStock" }, { "armorHPLevel", "CurrentArmorHPLevel" }, { "playerHPLevel", "CurrentPlayerHPLevel" },
        { "gunDamageLevel", "CurrentDamageLevel" }, { "gunCriticalRatingLevel", "CurrentCriticalRatingLevel" }, { "gunReloadDurationLevel", "CurrentReloadDurationLevel" },
        { "gunSpreadLevel", "CurrentSpreadLevel" }, { "allyDamageLevel", "CurrentDamageLevel" }, { "allyHPLevel", "CurrentHPLevel" }, { "allySkillLevel", "CurrentSkillLevel" }
    };

    /// <summary>A new player's gear as a fresh install has it: a group per item type holding every gun, armour, ally and
    /// item of the game's data, with the data's purchased and equipped flags, stock and levels.</summary>
    static JsonArray NewGear(uint player)
    {
        var groups = new JsonArray(Enumerable.Range(0, GearSchemas.Length).Select(type => (JsonNode)new JsonObject { ["itemType"] = type, ["playerId"] = player, ["items"] = new JsonArray() }).ToArray());
        foreach (var data in GameData.Where(kv => kv.Value is JsonObject))
        {
            var row = (JsonObject)data.Value;
            string schema = (string)row["_gdeSchema"];
            int type = schema == "Weapon" ? (int)row["Type"] : Array.IndexOf(GearSchemas, schema);
            if (type < 0 || type >= GearSchemas.Length) continue;
            var item = new JsonObject { ["key"] = data.Key, ["equipped"] = (bool?)row["IsEquiped"] ?? (int?)row["IdxEquiped"] > 0 };
            foreach (var field in GearFields)
                if (row[field.Value] != null && !(field.Key.StartsWith("gun") && type > 1) && !(field.Key.StartsWith("ally") && type != 3))
                    item[field.Key] = row[field.Value].DeepClone();
            ((JsonArray)groups[type]["items"]).Add(item);
        }
        return groups;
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

    // --- Bases and PVP
    static JsonObject LoadGameData()
    {
        using (var stream = typeof(GameServer).Assembly.GetManifestResourceStream("game_data.json"))
            return (JsonObject)JsonNode.Parse(stream);
    }

    static JsonObject Row(string schema, Func<JsonObject, bool> match)
    {
        return GameData.Select(kv => kv.Value as JsonObject).FirstOrDefault(row => row != null && (string)row["_gdeSchema"] == schema && match(row));
    }

    static JsonObject LevelRow(int jidiId, int level)
    {
        return Row("JidiLevelInfo", row => (int)row["JidiId"] == jidiId && (int)row["JidiLevel"] == level);
    }

    static uint Id(string[] rest)
    {
        return uint.Parse(rest[rest.Length - 1]);
    }

    string Name(uint player)
    {
        return (string)_accounts[player]["userName"];
    }

    JsonObject General(uint player)
    {
        return new JsonObject { ["groupId"] = Uint(_accounts[player]["groupId"]), ["playerId"] = player, ["name"] = Name(player) };
    }

    /// <summary>What the game loads on entering the server group the account chose: the player's record there, his
    /// standing, the equipment he uploaded and the drops of each level in the game's data.</summary>
    string AllData(uint player, string groupId)
    {
        JsonObject general = General(player);
        uint group = Uint(general["groupId"]);
        if (group == 0 || group.ToString() != groupId) return Error("no-group", "Not in this server group");
        var ranking = (JsonObject)Rank(player).DeepClone();
        ranking["groupId"] = group;
        var drops = new JsonObject();
        foreach (JsonObject row in GameData.Select(kv => kv.Value as JsonObject).Where(row => row != null && (string)row["_gdeSchema"] == "DropData"))
        {
            string map = (string)row["MapId"];
            if (drops[map] == null) drops[map] = new JsonObject { ["mapId"] = map, ["rewardItems"] = new JsonArray() };
            ((JsonArray)drops[map]["rewardItems"]).Add(new JsonObject { ["key"] = (string)row["ItemKey"], ["itemType"] = (int)row["ItemType"], ["probability"] = (int)row["Probability"], ["max"] = (int)row["Max"], ["icon"] = (string)row["Icon"], ["desc"] = (string)row["Desc"] });
        }
        return Ok(new JsonObject { ["general"] = general, ["userRanking"] = ranking, ["equipmentList"] = Of(_equipment, player).DeepClone(), ["dropItems"] = drops });
    }

    /// <summary>The player's six bases, made on first use, all at level 1.</summary>
    JsonArray Bases(uint player)
    {
        JsonArray bases;
        if (_bases.TryGetValue(player, out bases)) return bases;
        _bases[player] = bases = new JsonArray();
        _crystals[player] = StartCrystals;
        for (int temp = 1; temp <= 6; temp++)
            bases.Add(new JsonObject
            {
                ["model"] = new JsonObject { ["id"] = _nextBaseId++, ["jidiTempId"] = temp, ["purchased"] = temp == 1, ["enabled"] = temp == 1, ["hpLevelId"] = 1, ["attackLevelId"] = 1, ["crystalSpeedLevelId"] = 1, ["crystalSlotUpperLimitId"] = 1 },
                ["defenderDataList"] = new JsonArray()
            });
        return bases;
    }

    JsonObject Base(uint player, uint id)
    {
        return Find(Bases(player), b => Uint(b["model"]["id"]) == id);
    }

    JsonObject BaseInUse(uint player)
    {
        return Find(Bases(player), b => (bool)b["model"]["enabled"]);
    }

    string SaveDefenders(uint player, uint id, JsonObject sent)
    {
        JsonObject jidi = Base(player, id);
        if (jidi == null) return Error("no-base", "Unknown base");
        jidi["defenderDataList"] = (sent["defenderDataList"] ?? new JsonArray()).DeepClone();
        return Ok(jidi);
    }

    /// <summary>Buys the base at its price in the base table, and answers the player's account.</summary>
    string Buy(uint player, uint id)
    {
        JsonObject jidi = Base(player, id);
        if (jidi == null || (bool)jidi["model"]["purchased"]) return Error("no-base", "Unknown or purchased base");
        int price = (int)Row("JidiInfo", row => (int)row["Id"] == (int)jidi["model"]["jidiTempId"])["Price"];
        if (_crystals[player] < price) return Error("no-crystal", "Not enough crystal");
        _crystals[player] -= price;
        jidi["model"]["purchased"] = true;
        return Ok(General(player));
    }

    /// <summary>Puts a bought base in use instead of the others.</summary>
    string Enable(uint player, uint id)
    {
        JsonObject jidi = Base(player, id);
        if (jidi == null || !(bool)jidi["model"]["purchased"]) return Error("not-purchased", "The base is not purchased");
        foreach (JsonObject b in Bases(player)) b["model"]["enabled"] = false;
        jidi["model"]["enabled"] = true;
        return Ok(null);
    }

    /// <summary>Raises one level of a bought base for the price in its current level's row, while a next row exists;
    /// answers the base and the player's account.</summary>
    string Upgrade(uint player, uint id, string type)
    {
        JsonObject jidi = Base(player, id);
        string field;
        if (jidi == null || type == null || !LevelFields.TryGetValue(type, out field) || !(bool)jidi["model"]["purchased"]) return Error("no-base", "Unknown base or upgrade");
        var model = (JsonObject)jidi["model"];
        int temp = (int)model["jidiTempId"], level = (int)model[field];
        if (LevelRow(temp, level + 1) == null) return Error("max-level", "The highest level");
        int price = (int)LevelRow(temp, level)["UpgradePrice"];
        if (_crystals[player] < price) return Error("no-crystal", "Not enough crystal");
        _crystals[player] -= price;
        model[field] = level + 1;
        return Ok(new JsonObject { ["model"] = model.DeepClone(), ["newGeneral"] = General(player) });
    }

    /// <summary>The player's PVP standing, made on first use; its rank counts the players of its group with a higher score.</summary>
    JsonObject Rank(uint player)
    {
        JsonObject rank;
        if (!_ranks.TryGetValue(player, out rank))
            _ranks[player] = rank = new JsonObject
            {
                ["id"] = player, ["playerId"] = player, ["playerName"] = Name(player), ["pvpGroup"] = 0, ["score"] = StartScore, ["pvpCoins"] = 0,
                ["win"] = 0, ["lose"] = 0, ["attackWin"] = 0, ["attackLose"] = 0, ["defendWin"] = 0, ["defendLose"] = 0
            };
        rank["rank"] = 1 + _ranks.Values.Count(r => (int)r["pvpGroup"] == (int)rank["pvpGroup"] && (int)r["score"] > (int)rank["score"]);
        return rank;
    }

    string RankList(int group)
    {
        var ranks = _ranks.Keys.Select(Rank).Where(r => (int)r["pvpGroup"] == group).OrderBy(r => (int)r["rank"]).ThenBy(r => Uint(r["id"]));
        return Ok(new JsonArray(ranks.Select(r => r.DeepClone()).ToArray()));
    }

    /// <summary>The players whose base in use can be attacked: others of the group asked for, nearest in score first,
    /// then the newest.</summary>
    IEnumerable<uint> Opponents(uint player, System.Collections.Specialized.NameValueCollection query)
    {
        int group = int.Parse(query["pvpgroup"] ?? "0"), score = int.Parse(query["score"] ?? "0");
        return _bases.Keys.Where(p => p != player && BaseInUse(p) != null && (int)Rank(p)["pvpGroup"] == group)
            .OrderBy(p => Math.Abs((int)Rank(p)["score"] - score)).ThenByDescending(p => p).ToList();
    }

    /// <summary>A player's card: name, standing and equipment, each group's equipped items first (a base battle arms the
    /// rival with the first of each weapon and armour group).</summary>
    JsonObject PlayerInfo(uint player)
    {
        var equipments = new JsonArray();
        foreach (JsonObject group in Of(_equipment, player))
        {
            var copy = (JsonObject)group.DeepClone();
            copy["items"] = new JsonArray(((JsonArray)group["items"]).OfType<JsonObject>().OrderByDescending(i => (bool?)i["equipped"] == true).Select(i => i.DeepClone()).ToArray());
            equipments.Add(copy);
        }
        return new JsonObject { ["name"] = Name(player), ["pvpRank"] = Rank(player).DeepClone(), ["equipments"] = equipments };
    }

    /// <summary>The base in use of the nearest opponent, with its owner's card.</summary>
    string JidiAgainst(uint player, System.Collections.Specialized.NameValueCollection query)
    {
        uint rival = Opponents(player, query).FirstOrDefault();
        if (rival == 0) return Error("no-opponent", "No opponent found");
        var jidi = (JsonObject)BaseInUse(rival).DeepClone();
        jidi["playerInfo"] = PlayerInfo(rival);
        return Ok(jidi);
    }

    /// <summary>The end of an attack on another player's base: the winner takes ScoreChange of the loser's score and
    /// earns WinCoins, both keep a record; answers the attacker's standing.</summary>
    string JidiResult(uint player, JsonObject sent)
    {
        uint id = Uint(sent["jidiId"]);
        uint rival = _bases.Keys.FirstOrDefault(p => Base(p, id) != null);
        if (rival == 0 || rival == player) return Error("no-base", "Unknown base");
        bool win = (int)sent["result"] == 1;
        Battle(player, rival, "attack", win);
        Battle(rival, player, "defend", !win);
        return Ok(Rank(player).DeepClone());
    }

    void Battle(uint player, uint rival, string role, bool win)
    {
        JsonObject rank = Rank(player);
        int change = win ? ScoreChange : -ScoreChange;
        string result = win ? "Win" : "Lose";
        rank["score"] = (int)rank["score"] + change;
        rank[result.ToLower()] = (int)rank[result.ToLower()] + 1;
        rank[role + result] = (int)rank[role + result] + 1;
        if (win) rank["pvpCoins"] = (int)rank["pvpCoins"] + WinCoins;
        Of(_records, player).Insert(0, new JsonObject
        {
            ["id"] = _nextRecordId++, ["srcPlayerId"] = player, ["targetPlayerId"] = rival, ["role"] = role == "attack" ? 1 : 0,
            ["result"] = win ? 1 : 0, ["rankChange"] = change, ["fightName"] = Name(rival), ["updateTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
        });
    }
}

// Stand-in for the app's cloud backend: the REST API that RestServices calls, the hosted login page that
// ends in the http://localhost/?id_token=…&refresh_token=… callback, and the realtime websocket
// (thermoice/{mac}/realtime, "SUB;…" in, "RT;<Channel>;<Property>=<Value>" out). State lives in memory,
// seeded from data.json beside this file. Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
app.UseWebSockets();
var api = app.MapGroup("/api/v1");

#region identity

// the form lives at a login.do? address, one of those on which the app's login page hides its progress spinner
api.MapGet("identity/login", (HttpRequest request) => Results.Redirect("login.do" + request.QueryString));
api.MapGet("identity/login.do", () => Results.Content(Store.LoginPage(null), "text/html"));
api.MapPost("identity/login.do", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var user = store.CheckPassword(form["username"], form["password"]);
    if (user == null) return Results.Content(Store.LoginPage("Wrong e-mail or password."), "text/html");
    var (idToken, refreshToken) = store.Issue(user);
    return Results.Redirect($"http://localhost/?id_token={idToken}&refresh_token={refreshToken}");
});
api.MapPost("identity/token", (JsonObject body) =>
{
    var tokens = store.Refresh((string)body["refresh_token"]);
    return tokens == null ? Store.Error(401, "Invalid refresh token")
        : Results.Json(new JsonObject { ["access_token"] = tokens.Value.id, ["id_token"] = tokens.Value.id, ["refresh_token"] = tokens.Value.refresh });
});
api.MapPost("identity/revoke", (JsonObject body) => { store.Revoke((string)body["id_token"]); return Results.Ok(); });

#endregion

#region current user

api.MapGet("me", (HttpContext c) => store.Run(c, u => Results.Json(store.CurrentUser(u))));
api.MapGet("me/profile", (HttpContext c) => store.Run(c, u => Results.Json(u["profile"])));
api.MapPut("me/profile", (HttpContext c, JsonObject body) => store.Run(c, u =>
{
    body["email"] = (string)u["username"];
    u["profile"] = body;
    return Results.Json(body);
}));
api.MapDelete("me", (HttpContext c) => store.Run(c, u => { store.DeleteUser(u); return Results.Ok(); }));
api.MapPost("me/password", (HttpContext c, JsonObject body) => store.Run(c, u =>
{
    if (!(bool)u["canChangePassword"]) return Store.Error(403, "Password can't be changed");
    if ((string)body["oldPassword"] != (string)u["password"]) return Store.Error(400, "Wrong password");
    u["password"] = (string)body["newPassword"];
    return Results.Ok();
}));
api.MapGet("me/language", (HttpContext c) => store.Run(c, u => Results.Json(new JsonObject { ["language"] = (string)u["language"] })));
api.MapPut("me/language", (HttpContext c, JsonObject body) => store.Run(c, u => { u["language"] = (string)body["language"]; return Results.Ok(); }));
api.MapGet("me/installations", (HttpContext c) => store.Run(c, u => Results.Json(store.InstallationsOf(u))));
api.MapPost("me/devices", (HttpContext c, JsonObject body) => store.Run(c, u =>
{
    body["user"] = (string)u["username"];
    store.Devices[(string)body["installationId"]] = body;
    return Results.Ok();
}));
api.MapDelete("me/devices/{deviceId}", (HttpContext c, string deviceId) => store.Run(c, u => { store.Devices.TryRemove(deviceId, out _); return Results.Ok(); }));

#endregion

#region installations

api.MapPost("installations", (HttpContext c, JsonObject body) => store.Run(c, u =>
{
    body["id"] = store.NextId();
    body["creationTime"] = DateTime.UtcNow;
    body.Remove("iotDevice");
    store.Installations.Add(body);
    return Results.Json(body);
}));
api.MapPut("installations/{id:int}", (HttpContext c, int id, JsonObject body) => store.Run(c, u => store.WithInstallation(u, id, true, i =>
{
    foreach (var key in new[] { "installationName", "locationLat", "locationLong", "locationRadiusMeters", "timezone" })
        i[key] = body[key]?.DeepClone();
    foreach (var t in store.ThermostatsIn(id)) t["configParameters"]["InstallationName"] = (string)i["installationName"];
    return Results.Ok();
})));
api.MapDelete("installations/{id:int}", (HttpContext c, int id) => store.Run(c, u => store.WithInstallation(u, id, false, i =>
{
    store.RemoveUserFromInstallation(id, (string)u["username"]);
    return Results.Ok();
})));
api.MapGet("installations/{id:int}/users", (HttpContext c, int id) => store.Run(c, u => store.WithInstallation(u, id, true, i => Results.Json(store.UsersOf(id)))));
api.MapDelete("installations/{id:int}/users/{username}", (HttpContext c, int id, string username) => store.Run(c, u => store.WithInstallation(u, id, true, i =>
{
    store.RemoveUserFromInstallation(id, username);
    return Results.Ok();
})));
api.MapPost("installations/{id:int}/thermoice/{mac}", (HttpContext c, int id, string mac, string name, JsonObject body) => store.Run(c, u => store.Associate(u, id, mac, name, body)));
api.MapDelete("installations/{id:int}/thermoice/{mac}", (HttpContext c, int id, string mac) => store.Run(c, u => store.WithThermostat(u, mac, true, t =>
{
    t["installationId"] = null;
    t["roles"] = new JsonObject();
    t["hiddenRoles"] = new JsonObject();
    return Results.Ok();
})));

#endregion

#region thermostats

api.MapGet("thermoice/{mac}", (HttpContext c, string mac, string infos) => store.Run(c, u => store.WithThermostat(u, mac, false, t => Results.Json(Store.ThermostatView(t, infos)))));
api.MapPut("thermoice/{mac}/name", (HttpContext c, string mac, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, true, t =>
{
    t["name"] = (string)body["name"];
    t["configParameters"]["DeviceName"] = (string)body["name"];
    return Results.Ok();
})));
api.MapPut("thermoice/{mac}/config", (HttpContext c, string mac, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, true, t =>
{
    t["configParameters"] = body;
    t["lastChangeConfTime"] = DateTime.UtcNow;
    return Results.Ok();
})));
api.MapPut("thermoice/{mac}/serverconfig", (HttpContext c, string mac, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, true, t => { t["serverConfig"] = body; return Results.Ok(); })));
api.MapPut("thermoice/{mac}/time", (HttpContext c, string mac, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, true, t => { t["time"] = body; return Results.Ok(); })));
api.MapPut("thermoice/{mac}/channels/{channel}/properties/{property}", (HttpContext c, string mac, string channel, string property, JsonNode body) =>
    store.Run(c, u => store.WithThermostat(u, mac, true, t => store.Change(t, () =>
    {
        if (t["channels"][channel]?[property] == null) return Store.Error(404, "Unknown property");
        t["channels"][channel][property] = body.DeepClone();
        return Results.Ok();
    }))));
api.MapPost("thermoice/{mac}/channels/{channel}/commands/{command}", (HttpContext c, string mac, string channel, string command, JsonArray body) =>
    store.Run(c, u => store.WithThermostat(u, mac, false, t => store.Command(u, t, channel, command, body))));
api.MapDelete("thermoice/{mac}/users/{username}", (HttpContext c, string mac, string username) => store.Run(c, u =>
{
    var self = username == "me" || username == (string)u["username"];
    return store.WithThermostat(u, mac, !self, t =>
    {
        var name = self ? (string)u["username"] : username;
        var role = t["roles"][name];
        if (role == null) return Results.Ok(); // nothing to remove: removing a thermostat, the app removes every user of its installation
        ((JsonObject)t["roles"]).Remove(name);
        t["hiddenRoles"][name] = role.DeepClone();
        return Results.Ok();
    });
}));
api.MapGet("thermoice/{mac}/telemetry/{term}", (HttpContext c, string mac, string term, string aggregation, string from) =>
    store.Run(c, u => store.WithThermostat(u, mac, false, t => Results.Json(store.Telemetry(t, term, aggregation, DateTime.Parse(from, CultureInfo.InvariantCulture))))));
api.MapPost("thermoice/{mac}/firmware/update", (HttpContext c, string mac) => store.Run(c, u => store.WithThermostat(u, mac, true, t =>
{
    t["firmware"] = new JsonObject { ["phase"] = "download", ["percent"] = 0, ["timeStarted"] = DateTime.UtcNow, ["localFwFile"] = "fw-" + (string)t["stateInfo"]["desired.all-version"] + ".bin", ["status"] = "IN_PROGRESS" };
    return Results.Ok();
})));
api.MapGet("thermoice/{mac}/firmware/status", (HttpContext c, string mac) => store.Run(c, u => store.WithThermostat(u, mac, false, t => Results.Json(Store.FirmwareStatus(t)))));

#endregion

#region geofencing

api.MapGet("thermoice/{mac}/geofencing/smartphones", (HttpContext c, string mac) => store.Run(c, u => store.WithThermostat(u, mac, false, t => Results.Json(t["smartphones"]))));
api.MapPut("thermoice/{mac}/geofencing/smartphones/{phoneId}", (HttpContext c, string mac, string phoneId, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, false, t =>
{
    if (!Store.IsSuper(t, u) && !(bool)t["serverConfig"]["AllowEndUsersToAddGeofencingDevice"]) return Store.Error(403, "Only an administrator can add a device");
    var phones = (JsonArray)t["smartphones"];
    phones.Remove(phones.FirstOrDefault(p => (string)p["smartphone_Id"] == phoneId));
    body["smartphone_Id"] = phoneId;
    body["localizationEnabled"] = true;
    body["state"] ??= "IN_HOME";
    phones.Add(body);
    return Results.Ok();
})));
api.MapDelete("thermoice/{mac}/geofencing/smartphones/{phoneId}", (HttpContext c, string mac, string phoneId) => store.Run(c, u => store.WithThermostat(u, mac, false, t =>
{
    var phones = (JsonArray)t["smartphones"];
    phones.Remove(phones.FirstOrDefault(p => (string)p["smartphone_Id"] == phoneId));
    return Results.Ok();
})));
api.MapPost("thermoice/{mac}/geofencing/state", (HttpContext c, string mac, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, false, t =>
{
    var phone = t["smartphones"].AsArray().FirstOrDefault(p => (string)p["smartphone_Id"] == (string)body["smartphoneId"]);
    if (phone == null) return Store.Error(404, "Device not enabled for geofencing");
    phone["state"] = (string)body["state"];
    return Results.Ok();
})));
api.MapPost("thermoice/{mac}/geofencing/action", (HttpContext c, string mac, JsonObject body) => store.Run(c, u => store.WithThermostat(u, mac, false, t =>
{
    if ((bool)body["suppressAction"]) return Results.Ok();
    var action = (string)t["serverConfig"][(string)body["state"] == "IN_HOME" ? "EnterHomeAction" : "ExitHomeAction"];
    if (string.IsNullOrEmpty(action)) return Results.Ok();
    if (float.TryParse(action, NumberStyles.Float, CultureInfo.InvariantCulture, out var temperature))
    {
        store.Command(u, t, "ThermoICE", "SetThermostatManualMode", new JsonArray(true));
        return store.Command(u, t, "ThermoICE", "SetSetpoint", new JsonArray(temperature));
    }
    return store.Command(u, t, "ThermoICE", "SetHvacMode", new JsonArray(Array.IndexOf(Store.HvacModes, action)));
})));

#endregion

#region reference data

api.MapGet("countries", (HttpContext c) => store.Run(c, u => Results.Json(store.Data["countries"])));
api.MapGet("profilevalues", (HttpContext c) => store.Run(c, u => Results.Json(store.Data["profileValues"])));
api.MapGet("timezone", (HttpContext c, double lat, double lng) => store.Run(c, u => Results.Json(store.TimeZoneAt(lat, lng))));

#endregion

#region realtime websocket

api.Map("thermoice/{mac}/realtime", async (HttpContext c, string mac) =>
{
    var user = store.UserOf(c.Request.Query["bearer"]);
    var thermostat = user == null ? null : store.Thermostat(mac);
    if (!c.WebSockets.IsWebSocketRequest || thermostat == null || thermostat["roles"][(string)user["username"]] == null)
    {
        c.Response.StatusCode = user == null ? 401 : 403;
        return;
    }
    using var socket = await c.WebSockets.AcceptWebSocketAsync();
    var client = new Store.Subscriber(socket, mac);
    store.Subscribe(client);
    await client.Send("RT;$DEVICE;IsConnected=" + ((bool)thermostat["stateInfo"]["isConnected"] ? "True" : "False"));
    var buffer = new byte[4096];
    while (socket.State == WebSocketState.Open)
    {
        WebSocketReceiveResult result;
        try { result = await socket.ReceiveAsync(buffer, c.RequestAborted); }
        catch (Exception) { break; }
        if (result.MessageType == WebSocketMessageType.Close) break;
        var message = Encoding.UTF8.GetString(buffer, 0, result.Count);
        if (!message.StartsWith("SUB;")) continue;
        List<string> lines;
        lock (store)
        {
            foreach (var channel in message.Split(';').Skip(1)) client.Channels.Add(channel);
            // In the stored order, where AuxTemperatureSensor comes before TemperatureSensor: the app applies a
            // channel's Temperature to the thermostat's own Temperature too, so the main sensor must come last.
            lines = thermostat["channels"].AsObject().Where(ch => client.Channels.Contains(ch.Key))
                .SelectMany(ch => ch.Value.AsObject().Select(p => Store.RtLine(ch.Key, p.Key, p.Value))).ToList();
        }
        foreach (var line in lines) await client.Send(line);
    }
    store.Unsubscribe(client);
    if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
});

#endregion

Store.Started?.Invoke(app, store);
app.Run();

/// <summary>
/// The backend's in-memory state (the parsed data.json) and the rules that act on it.
/// </summary>
public class Store
{
    /// <summary>Called with the app and its store just before it runs (a test hosting the backend in-process keeps them).</summary>
    public static Action<WebApplication, Store> Started;
    public static readonly string[] HvacModes = { "Auto", "Comfort", "Precomfort", "Eco", "Off" };
    public static readonly string[] CoolHeatModes = { "Cool", "Heat" };
    static readonly string[] Internal = { "installationId", "roles", "hiddenRoles", "smartphones", "firmware", "time", "telemetry", "channels", "stateInfo", "configParameters", "serverConfig" };

    public JsonObject Data;
    public List<JsonObject> Users, Installations, Thermostats;
    public ConcurrentDictionary<string, JsonObject> Devices = new();
    readonly List<Subscriber> _subscribers = new();
    readonly Dictionary<string, (string user, string idToken)> _refreshTokens = new();
    readonly HashSet<string> _revoked = new();
    readonly Dictionary<string, List<(DateTime t, float temperature, float humidity, int ignitions)>> _samples = new();
    byte[] _key;
    int _nextId = 1000;

    public static Store Load(string path)
    {
        var store = new Store { Data = JsonNode.Parse(File.ReadAllText(path)).AsObject() };
        store._key = Encoding.UTF8.GetBytes((string)store.Data["secret"]);
        store.Users = store.Data["users"].AsArray().Select(n => n.AsObject()).ToList();
        store.Installations = store.Data["installations"].AsArray().Select(n => n.AsObject()).ToList();
        store.Thermostats = store.Data["thermostats"].AsArray().Select(n => n.AsObject()).ToList();
        foreach (var t in store.Thermostats)
        {
            t["hiddenRoles"] ??= new JsonObject();
            store._samples[(string)t["macAddress"]] = Samples(t["telemetry"]);
        }
        return store;
    }

    /// <summary>
    /// Expands the seed's 24-hour profile of each thermostat into hourly samples for the last 400 days,
    /// shifted by season and by a fixed per-day offset, so that every period has stored samples to aggregate.
    /// </summary>
    static List<(DateTime, float, float, int)> Samples(JsonNode profile)
    {
        var samples = new List<(DateTime, float, float, int)>();
        var end = DateTime.Now;
        for (var t = end.AddDays(-400); t < end; t = t.AddHours(1))
        {
            var season = (float)(-3 * Math.Cos(2 * Math.PI * (t.DayOfYear - 20) / 365.0));
            var dayOffset = (t.DayOfYear * 37 % 11 - 5) / 10f;
            samples.Add((t, (float)profile["temperature"][t.Hour] + season + dayOffset,
                (float)profile["humidity"][t.Hour] - season, (int)profile["ignitions"][t.Hour]));
        }
        return samples;
    }

    public int NextId() { lock (this) return _nextId++; }

    #region tokens

    public JsonObject CheckPassword(string username, string password) =>
        Users.FirstOrDefault(u => string.Equals((string)u["username"], username, StringComparison.OrdinalIgnoreCase) && (string)u["password"] == password);

    public (string id, string refresh) Issue(JsonObject user)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var payload = new JsonObject
        {
            ["sub"] = (int)user["id"], ["email"] = (string)user["username"], ["iat"] = now, ["nbf"] = now - 5,
            ["exp"] = now + (int)Data["tokenLifetimeSeconds"], ["jti"] = Guid.NewGuid().ToString("N")
        };
        var unsigned = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + B64(Encoding.UTF8.GetBytes(payload.ToJsonString()));
        var idToken = unsigned + "." + B64(HMACSHA256.HashData(_key, Encoding.UTF8.GetBytes(unsigned)));
        var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        lock (this) _refreshTokens[refresh] = ((string)user["username"], idToken);
        return (idToken, refresh);
    }

    public (string id, string refresh)? Refresh(string refreshToken)
    {
        lock (this)
        {
            if (refreshToken == null || !_refreshTokens.Remove(refreshToken, out var entry)) return null;
            var user = Users.FirstOrDefault(u => (string)u["username"] == entry.user);
            return user == null ? null : Issue(user);
        }
    }

    public void Revoke(string idToken)
    {
        lock (this)
        {
            _revoked.Add(idToken ?? "");
            foreach (var r in _refreshTokens.Where(p => p.Value.idToken == idToken).Select(p => p.Key).ToList()) _refreshTokens.Remove(r);
        }
    }

    /// <summary>The user a signed, unexpired, unrevoked token belongs to, or null.</summary>
    public JsonObject UserOf(string token)
    {
        var parts = token?.Split('.');
        if (parts == null || parts.Length != 3) return null;
        lock (this) if (_revoked.Contains(token)) return null;
        if (B64(HMACSHA256.HashData(_key, Encoding.UTF8.GetBytes(parts[0] + "." + parts[1]))) != parts[2]) return null;
        var payload = JsonNode.Parse(Convert.FromBase64String(parts[1].Replace('-', '+').Replace('_', '/').PadRight((parts[1].Length + 3) / 4 * 4, '=')));
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if ((long)payload["nbf"] > now || (long)payload["exp"] < now) return null;
        lock (this) return Users.FirstOrDefault(u => (int)u["id"] == (int)payload["sub"]);
    }

    static string B64(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    #endregion

    #region request helpers

    public static IResult Error(int status, string message, int? code = null) =>
        Results.Json(new JsonObject { ["code"] = code ?? status, ["message"] = message }, statusCode: status);

    /// <summary>Authenticates the bearer token and runs the action under the store lock.</summary>
    public IResult Run(HttpContext context, Func<JsonObject, IResult> action)
    {
        var header = context.Request.Headers.Authorization.ToString();
        var user = UserOf(header.StartsWith("Bearer ") ? header.Substring(7) : null);
        if (user == null) return Error(401, "Not authenticated");
        lock (this) return action(user);
    }

    public JsonObject Thermostat(string mac) => Thermostats.FirstOrDefault(t => string.Equals((string)t["macAddress"], mac, StringComparison.OrdinalIgnoreCase) || (string)t["deviceIdentifier"] == mac || t["id"].ToString() == mac);
    public IEnumerable<JsonObject> ThermostatsIn(int installationId) => Thermostats.Where(t => (int?)t["installationId"] == installationId);
    public static string Role(JsonObject t, JsonObject user) => (string)t["roles"][(string)user["username"]];
    public static bool IsSuper(JsonObject t, JsonObject user) => Role(t, user) is "superuser" or "installer";

    public IResult WithThermostat(JsonObject user, string mac, bool superuserOnly, Func<JsonObject, IResult> action)
    {
        var t = Thermostat(mac);
        if (t == null) return Error(404, "Unknown thermostat");
        if (Role(t, user) == null || (superuserOnly && !IsSuper(t, user))) return Error(403, "Forbidden");
        return action(t);
    }

    public IResult WithInstallation(JsonObject user, int id, bool superuserOnly, Func<JsonObject, IResult> action)
    {
        var i = Installations.FirstOrDefault(x => (int)x["id"] == id);
        if (i == null) return Error(404, "Unknown installation");
        var mine = ThermostatsIn(id).Where(t => Role(t, user) != null).ToList();
        if (mine.Count == 0 || (superuserOnly && !mine.Any(t => IsSuper(t, user)))) return Error(403, "Forbidden");
        return action(i);
    }

    #endregion

    #region users and installations

    public JsonObject CurrentUser(JsonObject u)
    {
        var roles = new JsonObject();
        var toInstallation = new JsonObject();
        foreach (var t in Thermostats.Where(t => Role(t, u) != null))
        {
            roles[(string)t["macAddress"]] = Role(t, u);
            toInstallation[(string)t["macAddress"]] = (string)Installations.FirstOrDefault(i => (int)i["id"] == (int?)t["installationId"])?["installationName"];
        }
        return new JsonObject
        {
            ["id"] = (int)u["id"], ["username"] = (string)u["username"], ["lastLogin"] = DateTime.UtcNow, ["roles"] = roles,
            ["iotDeviceToInstallation"] = toInstallation, ["userPrivilegeLevel"] = u["userPrivilegeLevel"]?.DeepClone(),
            ["userPrivilegeLevelName"] = (string)u["userPrivilegeLevelName"], ["canChangePassword"] = (bool)u["canChangePassword"]
        };
    }

    public JsonArray InstallationsOf(JsonObject u)
    {
        var result = new JsonArray();
        foreach (var i in Installations)
        {
            var devices = ThermostatsIn((int)i["id"]).Where(t => Role(t, u) != null).Select(t => (JsonNode)ThermostatView(t, "PropertiesAndConfigs")).ToArray();
            if (devices.Length == 0) continue;
            var copy = i.DeepClone().AsObject();
            copy["iotDevice"] = new JsonArray(devices);
            result.Add(copy);
        }
        return result;
    }

    public JsonArray UsersOf(int installationId)
    {
        var result = new JsonArray();
        foreach (var u in Users)
        {
            var thermoIces = new JsonObject();
            foreach (var t in ThermostatsIn(installationId).Where(t => Role(t, u) != null))
                thermoIces[(string)t["macAddress"]] = new JsonObject { ["role"] = Role(t, u) };
            if (thermoIces.Count == 0) continue;
            result.Add(new JsonObject
            {
                ["username"] = (string)u["username"], ["name"] = (string)u["profile"]["firstName"], ["surname"] = (string)u["profile"]["lastName"], ["thermoICEs"] = thermoIces
            });
        }
        return result;
    }

    public void RemoveUserFromInstallation(int installationId, string username)
    {
        foreach (var t in ThermostatsIn(installationId))
        {
            t["roles"].AsObject().Remove(username);
            t["hiddenRoles"].AsObject().Remove(username);
        }
        if (ThermostatsIn(installationId).All(t => t["roles"].AsObject().Count == 0 && t["hiddenRoles"].AsObject().Count == 0))
        {
            Installations.RemoveAll(i => (int)i["id"] == installationId);
            foreach (var t in ThermostatsIn(installationId).ToList()) t["installationId"] = null;
        }
    }

    public void DeleteUser(JsonObject u)
    {
        var username = (string)u["username"];
        foreach (var t in Thermostats)
        {
            t["roles"].AsObject().Remove(username);
            t["hiddenRoles"].AsObject().Remove(username);
        }
        foreach (var d in Devices.Where(d => (string)d.Value["user"] == username).ToList()) Devices.TryRemove(d.Key, out _);
        Users.Remove(u);
        foreach (var r in _refreshTokens.Where(p => p.Value.user == username).Select(p => p.Key).ToList()) _refreshTokens.Remove(r);
    }

    /// <summary>
    /// Puts a thermostat in an installation. With no userDevices the caller associates himself: a hidden
    /// association comes back with its role, an unowned thermostat makes him superuser, an open one enduser.
    /// Listed userDevices (by e-mail) get the roles given; only a superuser of the thermostat may do that (on an
    /// unowned one the caller becomes its superuser first), and an unknown e-mail gives code 666.
    /// </summary>
    public IResult Associate(JsonObject u, int installationId, string mac, string name, JsonObject body)
    {
        var installation = Installations.FirstOrDefault(i => (int)i["id"] == installationId);
        if (installation == null) return Error(404, "Unknown installation");
        var t = Thermostat(mac) ?? Register(mac);
        var me = (string)u["username"];
        var roles = t["roles"].AsObject();
        var hidden = t["hiddenRoles"].AsObject();
        var owned = roles.Any(r => (string)r.Value is "superuser" or "installer") || hidden.Any(r => (string)r.Value is "superuser" or "installer");
        var others = body?["userDevices"]?.AsArray() ?? new JsonArray();
        if (others.Count == 0)
        {
            if (hidden[me] != null) { roles[me] = hidden[me].DeepClone(); hidden.Remove(me); }
            else if (roles[me] == null && !owned) roles[me] = "superuser";
            else if (roles[me] == null && (bool)t["allowNewUser"] && (bool)t["configParameters"]["AssociationOpen"]) roles[me] = "enduser";
            else if (roles[me] == null) return Error(403, "Thermostat not open to new users");
        }
        else
        {
            if (!owned) roles[me] = "superuser";
            else if (!IsSuper(t, u) && (string)hidden[me] is not ("superuser" or "installer")) return Error(403, "Forbidden");
            foreach (var d in others)
            {
                var user = Users.FirstOrDefault(x => string.Equals((string)x["username"], (string)d["username"], StringComparison.OrdinalIgnoreCase));
                if (user == null) return Error(400, "No account with this e-mail", 666);
                var role = (string)(d["thermoICEs"]?.AsObject().FirstOrDefault(p => string.Equals(p.Key, mac, StringComparison.OrdinalIgnoreCase)).Value?["role"]
                                    ?? d["thermoICEs"]?.AsObject().FirstOrDefault(p => string.Equals(p.Key, mac, StringComparison.OrdinalIgnoreCase)).Value?["Role"]) ?? "enduser";
                hidden.Remove((string)user["username"]);
                roles[(string)user["username"]] = role;
            }
        }
        if ((int?)t["installationId"] != installationId)
        {
            t["installationId"] = installationId;
            t["installationTime"] = DateTime.UtcNow;
        }
        t["configParameters"]["InstallationName"] = (string)installation["installationName"];
        if (!string.IsNullOrEmpty(name))
        {
            t["name"] = name;
            t["configParameters"]["DeviceName"] = name;
        }
        return Results.Ok();
    }

    /// <summary>
    /// A thermostat the cloud hasn't seen yet (one just set up on Wi-Fi) registers on its first association,
    /// with the first seeded thermostat's state as factory state.
    /// </summary>
    JsonObject Register(string mac)
    {
        var t = Thermostats[0].DeepClone().AsObject();
        var id = NextId();
        t["id"] = id;
        t["macAddress"] = mac.ToLowerInvariant();
        t["deviceIdentifier"] = "TI2-" + id;
        t["name"] = "ThermoICE " + mac.Substring(Math.Max(0, mac.Length - 5));
        t["firstContactTime"] = DateTime.UtcNow;
        t["provisioningTime"] = DateTime.UtcNow;
        foreach (var key in new[] { "roles", "hiddenRoles" }) t[key] = new JsonObject();
        t["smartphones"] = new JsonArray();
        t.Remove("firmware");
        t["installationId"] = null;
        Thermostats.Add(t);
        _samples[(string)t["macAddress"]] = Samples(t["telemetry"]);
        return t;
    }

    #endregion

    #region thermostat state

    public static JsonObject ThermostatView(JsonObject t, string infos)
    {
        var view = new JsonObject();
        foreach (var p in t.Where(p => !Internal.Contains(p.Key))) view[p.Key] = p.Value?.DeepClone();
        if (infos != "OnlyConfigs")
        {
            view["stateInfo"] = t["stateInfo"].DeepClone();
            view["channels"] = t["channels"].DeepClone();
        }
        if (infos != "OnlyProperties")
        {
            view["configParameters"] = t["configParameters"].DeepClone();
            view["serverConfig"] = t["serverConfig"].DeepClone();
        }
        return view;
    }

    /// <summary>
    /// Applies a channel command to the stored state, then pushes every changed property to the websocket
    /// subscribers of that thermostat. Repeating a command (the app retries) leaves the same state.
    /// </summary>
    public IResult Command(JsonObject user, JsonObject t, string channel, string command, JsonArray values)
    {
        var ch = t["channels"][channel]?.AsObject();
        if (ch == null) return Error(404, "Unknown channel");
        var value = values?.Count > 0 ? values[0] : null;
        float Temperature() => value.GetValueKind() == JsonValueKind.String ? float.Parse((string)value, CultureInfo.InvariantCulture) : (float)value;
        bool presets = command.EndsWith("Temperature") && command.StartsWith("Set");
        if (presets || command == "SetCoolHeatMode" || (command == "SetSetpoint" && (bool)t["configParameters"]["HotelMode"]))
        {
            if (!IsSuper(t, user)) return Error(403, "Only an administrator can do this");
        }
        return Change(t, () =>
        {
            switch (command)
            {
                case "SetThermostatManualMode":
                    ch["IsThermostatInManualMode"] = (bool)value;
                    ch["SetpointMode"] = (bool)value ? "Manual" : "Auto";
                    if ((bool)value) { ch["CurrentSetpoint"] = (float)ch["Setpoint"]; ch["IsSetpointForced"] = false; }
                    break;
                case "SetHvacMode":
                    var mode = HvacModes[(int)value];
                    if ((string)ch["HvacCurrentMode"] != mode) ch["HvacPreviousMode"] = (string)ch["HvacCurrentMode"];
                    ch["HvacCurrentMode"] = mode;
                    ch["IsThermostatInManualMode"] = false;
                    ch["SetpointMode"] = "Auto";
                    ch["IsSetpointForced"] = false;
                    var prefix = (string)ch["CurrentHeatCool"] == "Cool" ? "CoolSetpoint" : "HeatSetpoint";
                    ch["CurrentSetpoint"] = (float)ch[prefix + mode switch { "Eco" => "Eco", "Precomfort" => "Pre", "Off" => "Off", _ => "Com" }];
                    break;
                case "SetCoolHeatMode":
                    ch["CurrentHeatCool"] = CoolHeatModes[(int)value];
                    break;
                case "SetSetpoint":
                    if (Temperature() < 2 || Temperature() > 40) return Error(400, "Out of range");
                    ch["Setpoint"] = Temperature();
                    if ((bool)ch["IsThermostatInManualMode"]) ch["CurrentSetpoint"] = Temperature();
                    break;
                case "SetCurrentSetpoint":
                    ch["CurrentSetpoint"] = Temperature();
                    ch["IsSetpointForced"] = !(bool)ch["IsThermostatInManualMode"];
                    break;
                default:
                    // Set{Heat,Cool}{Off,Eco,Pre,Com}Temperature → {Heat,Cool}Setpoint{Off,Eco,Pre,Com}
                    if (!presets || command.Length != "SetHeatOffTemperature".Length) return Error(400, "Unknown command " + command);
                    if (Temperature() < 2 || Temperature() > 40) return Error(400, "Out of range");
                    var property = command.Substring(3, 4) + "Setpoint" + command.Substring(7, 3);
                    if (ch[property] == null) return Error(400, "Unknown command " + command);
                    ch[property] = Temperature();
                    break;
            }
            return Results.Ok();
        });
    }

    /// <summary>Runs a change, recomputes the valve outputs and pushes the properties that changed.</summary>
    public IResult Change(JsonObject t, Func<IResult> change)
    {
        var before = t["channels"].DeepClone().AsObject();
        var connected = (bool)t["stateInfo"]["isConnected"];
        var result = change();
        var ice = t["channels"]["ThermoICE"];
        var temperature = (float)t["channels"]["TemperatureSensor"]["Temperature"];
        var heat = (string)ice["CurrentHeatCool"] == "Heat";
        var active = (string)ice["HvacCurrentMode"] != "Off" || (bool)ice["IsThermostatInManualMode"];
        var valve = t["channels"]["ValveController"];
        valve["HeatOnOff"] = active && heat && temperature < (float)ice["CurrentSetpoint"];
        valve["HeatAperture"] = (bool)valve["HeatOnOff"] ? 100 : 0;
        valve["CoolOnOff"] = active && !heat && temperature > (float)ice["CurrentSetpoint"];
        valve["CoolAperture"] = (bool)valve["CoolOnOff"] ? 100 : 0;
        ice["ThermalComfortReached"] = heat ? temperature >= (float)ice["CurrentSetpoint"] : temperature <= (float)ice["CurrentSetpoint"];
        var lines = new List<(string channel, string line)>();
        foreach (var channel in t["channels"].AsObject())
            foreach (var p in channel.Value.AsObject())
                if (!JsonNode.DeepEquals(p.Value, before[channel.Key]?[p.Key])) lines.Add((channel.Key, RtLine(channel.Key, p.Key, p.Value)));
        // the device's connection goes to every subscriber, as on connecting
        if ((bool)t["stateInfo"]["isConnected"] != connected) lines.Add(("$DEVICE", RtLine("$DEVICE", "IsConnected", !connected)));
        var mac = (string)t["macAddress"];
        foreach (var s in _subscribers.Where(s => string.Equals(s.Mac, mac, StringComparison.OrdinalIgnoreCase)).ToList())
            foreach (var l in lines.Where(l => l.channel == "$DEVICE" || s.Channels.Contains(l.channel)))
                _ = s.Send(l.line);
        return result;
    }

    public static string RtLine(string channel, string property, JsonNode value) =>
        $"RT;{channel};{property}=" + (value == null ? "" : value.GetValueKind() switch
        {
            JsonValueKind.True => "True",
            JsonValueKind.False => "False",
            JsonValueKind.Number => value.ToJsonString(),
            _ => (string)value
        });

    public class Subscriber
    {
        readonly WebSocket _socket;
        readonly SemaphoreSlim _sending = new(1, 1);
        public readonly string Mac;
        public readonly HashSet<string> Channels = new();
        public Subscriber(WebSocket socket, string mac) { _socket = socket; Mac = mac; }

        public async Task Send(string line)
        {
            await _sending.WaitAsync();
            try { if (_socket.State == WebSocketState.Open) await _socket.SendAsync(Encoding.UTF8.GetBytes(line), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (Exception) { }
            finally { _sending.Release(); }
        }
    }

    public void Subscribe(Subscriber s) { lock (this) _subscribers.Add(s); }
    public void Unsubscribe(Subscriber s) { lock (this) _subscribers.Remove(s); }

    #endregion

    #region telemetry, firmware, time zones

    /// <summary>
    /// Aggregates the stored samples of one term over the period that starts at from: Day gives 24 hourly
    /// values, Weekly 7 daily, Month one a day of the month, Year 12 monthly. Temperature and humidity are
    /// means, ignitions are sums; a slot without samples (the future) has no value.
    /// </summary>
    public JsonArray Telemetry(JsonObject t, string term, string aggregation, DateTime from)
    {
        var (count, step) = aggregation switch
        {
            "Day" => (24, (Func<DateTime, int, DateTime>)((d, i) => d.AddHours(i))),
            "Weekly" => (7, (d, i) => d.AddDays(i)),
            "Month" => (DateTime.DaysInMonth(from.Year, from.Month), (d, i) => d.AddDays(i)),
            _ => (12, (d, i) => d.AddMonths(i))
        };
        var samples = _samples[(string)t["macAddress"]];
        var result = new JsonArray();
        for (var i = 0; i < count; i++)
        {
            var (start, end) = (step(from, i), step(from, i + 1));
            var slot = samples.Where(s => s.t >= start && s.t < end).ToList();
            float? value = slot.Count == 0 ? null : term switch
            {
                "Humidity" => slot.Average(s => s.humidity),
                "Ignitions" => slot.Sum(s => s.ignitions),
                _ => slot.Average(s => s.temperature)
            };
            result.Add(new JsonObject { ["t"] = start.ToString("yyyy-MM-ddTHH:mm:ss"), ["v"] = value.HasValue ? MathF.Round(value.Value, 1) : null, ["s"] = false });
        }
        return result;
    }

    /// <summary>An update runs for 30 seconds; when it ends the reported version becomes the desired one.</summary>
    public static JsonObject FirmwareStatus(JsonObject t)
    {
        var job = t["firmware"]?.AsObject();
        if (job == null)
            return new JsonObject { ["phase"] = "idle", ["percent"] = 100, ["lastUpdate"] = DateTime.UtcNow, ["status"] = "COMPLETED", ["msg"] = "" };
        var percent = (int)Math.Min(100, (DateTime.UtcNow - (DateTime)job["timeStarted"]).TotalSeconds * 100 / 30);
        job["percent"] = percent;
        job["lastUpdate"] = DateTime.UtcNow;
        job["phase"] = percent < 50 ? "download" : percent < 100 ? "install" : "done";
        if (percent == 100 && (string)job["status"] == "IN_PROGRESS")
        {
            job["status"] = "COMPLETED";
            var version = (string)t["stateInfo"]["desired.all-version"];
            t["stateInfo"]["reported.all-version"] = version;
            t["stateInfo"]["swcomponents"]["IMAGE"]["version"] = version;
        }
        job["msg"] = (string)job["status"];
        return job.DeepClone().AsObject();
    }

    /// <summary>The zone of the nearest reference place (great-circle distance), with its offsets now.</summary>
    public JsonObject TimeZoneAt(double lat, double lng)
    {
        double Rad(double d) => d * Math.PI / 180;
        double Distance(JsonNode z) => Math.Acos(Math.Clamp(Math.Sin(Rad(lat)) * Math.Sin(Rad((double)z["lat"])) +
            Math.Cos(Rad(lat)) * Math.Cos(Rad((double)z["lat"])) * Math.Cos(Rad(lng - (double)z["lng"])), -1, 1));
        var id = (string)Data["timeZones"].AsArray().MinBy(Distance)["id"];
        var zone = TimeZoneInfo.FindSystemTimeZoneById(id);
        var now = DateTime.UtcNow;
        return new JsonObject
        {
            ["timeZoneId"] = id, ["rawOffset"] = (int)zone.BaseUtcOffset.TotalSeconds,
            ["dstOffset"] = (int)(zone.GetUtcOffset(now) - zone.BaseUtcOffset).TotalSeconds,
            ["timeZoneName"] = zone.IsDaylightSavingTime(now) ? zone.DaylightName : zone.StandardName
        };
    }

    #endregion

    public static string LoginPage(string error) => $$"""
        <!DOCTYPE html><html><head><meta name="viewport" content="width=device-width, initial-scale=1"><title>Sign in</title></head>
        <body style="font-family:sans-serif;max-width:24em;margin:2em auto">
        <h2>Sign in</h2>{{(error == null ? "" : $"<p style=\"color:#b00\">{error}</p>")}}
        <form method="post" action="login.do?type=thermoice-app">
        <p><label>E-mail<br><input name="username" type="email" autocomplete="username"></label></p>
        <p><label>Password<br><input name="password" type="password" autocomplete="current-password"></label></p>
        <p><button type="submit">Sign in</button></p>
        </form>
        <p><a href="gwsti://demo/">Try the demo</a></p>
        </body></html>
        """;
}

// Stand-in for Discord's server, which can't be reached from here: on loopback it answers the part
// of Discord's API v10 that the program uses (REST, CDN avatars and the gateway) from its own state.
// The bot is the one whose id is the first part of the token; the rest comes from the command line:
//   dotnet DiscordServer.dll --urls http://127.0.0.1:5005 --bot "Name#1234" [--avatar picture.png]
//       --guild "Server name=starting nickname" [--guild "Other server" ...]
// Each nickname change is applied, printed as "server name: nickname" and sent as GUILD_MEMBER_UPDATE.
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

string botName = "Bot", discriminator = "0001";
string? avatarFile = null, avatar = null;
var guilds = new List<Guild>();
var hostArgs = new List<string>();
for (int i = 0; i + 1 < args.Length; i += 2)
{
    string value = args[i + 1];
    switch (args[i])
    {
        case "--bot":
            var parts = value.Split('#');
            botName = parts[0];
            if (parts.Length > 1) discriminator = parts[1];
            break;
        case "--avatar":
            avatarFile = Path.GetFullPath(value);
            avatar = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(avatarFile))).ToLowerInvariant();
            break;
        case "--guild":
            var guild = value.Split('=', 2);
            guilds.Add(new Guild((1000000000000000001 + guilds.Count).ToString(), guild[0], guild.Length > 1 && guild[1] != "" ? guild[1] : null));
            break;
        default:
            hostArgs.Add(args[i]);
            hostArgs.Add(value);
            break;
    }
}

var connections = new List<Connection>();
var builder = WebApplication.CreateBuilder(hostArgs.ToArray());
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
app.UseWebSockets();

// The bot's id when the token is three parts joined by dots, the first the id in base64; else null.
string? BotId(string? token)
{
    // Any token whose first part decodes to digits is taken as that bot, unlike Discord, which
    // accepts only tokens it has issued.
    var parts = (token ?? "").Split('.');
    if (parts.Length != 3) return null;
    try
    {
        string first = parts[0].PadRight((parts[0].Length + 3) / 4 * 4, '=');
        string id = Encoding.UTF8.GetString(Convert.FromBase64String(first));
        return id.Length > 0 && id.All(char.IsAsciiDigit) ? id : null;
    }
    catch (FormatException)
    {
        return null;
    }
}

string? Authorized(HttpContext context)
{
    string header = context.Request.Headers.Authorization.ToString();
    return header.StartsWith("Bot ") ? BotId(header[4..]) : null;
}

JsonObject User(string id) => new() { ["id"] = id, ["username"] = botName, ["discriminator"] = discriminator, ["avatar"] = avatar };
JsonObject Member(string id, Guild guild) => new() { ["user"] = User(id), ["nick"] = guild.Nick };
IResult Unauthorized() => Results.Json(new JsonObject { ["message"] = "401: Unauthorized", ["code"] = 0 }, statusCode: 401);

app.MapGet("/api/v10/users/@me", (HttpContext context) =>
    Authorized(context) is string id ? Results.Json(User(id)) : Unauthorized());

// The url is this host over plain ws and shards is fixed at 1, unlike Discord, which names its own
// wss gateway and also reports session start limits.
app.MapGet("/api/v10/gateway/bot", (HttpContext context) =>
    Authorized(context) is null ? Unauthorized()
        : Results.Json(new JsonObject { ["url"] = "ws://" + context.Request.Host, ["shards"] = 1 }));

app.MapMethods("/api/v10/guilds/{guildId}/members/@me", ["PATCH"], async (HttpContext context, string guildId) =>
{
    // No permission checks or rate limits here, unlike Discord, which can refuse the change with
    // 403 or answer 429.
    if (Authorized(context) is not string id) return Unauthorized();
    var guild = guilds.FirstOrDefault(g => g.Id == guildId);
    if (guild == null) return Results.Json(new JsonObject { ["message"] = "Unknown Guild", ["code"] = 10004 }, statusCode: 404);
    var body = await JsonNode.ParseAsync(context.Request.Body);
    string? nick = (string?)body?["nick"];
    JsonObject update;
    lock (guild)
    {
        guild.Nick = string.IsNullOrEmpty(nick) ? null : nick;
        Console.WriteLine($"{guild.Name}: {guild.Nick}");
        update = Member(id, guild);
    }
    Connection[] listeners;
    lock (connections) listeners = connections.Where(c => c.BotId == id).ToArray();
    foreach (var connection in listeners)
        await connection.Dispatch("GUILD_MEMBER_UPDATE", new JsonObject { ["guild_id"] = guild.Id, ["user"] = User(id), ["nick"] = guild.Nick });
    return Results.Json(update);
});

app.MapGet("/avatars/{userId}/{hash}.png", (string hash) =>
    avatarFile != null && hash == avatar ? Results.File(avatarFile, "image/png") : Results.NotFound());

app.Map("/", async (HttpContext context) =>
{
    if (!context.WebSockets.IsWebSocketRequest) return Results.BadRequest();
    var connection = new Connection(await context.WebSockets.AcceptWebSocketAsync());
    try
    {
        // Missed heartbeats are never checked here, unlike Discord, which closes a session that
        // stops sending them.
        await connection.Send(new JsonObject { ["op"] = 10, ["d"] = new JsonObject { ["heartbeat_interval"] = 41250 } });
        while (await connection.Receive() is JsonNode message)
        {
            int op = (int?)message["op"] ?? -1;
            if (op == 1)
                await connection.Send(new JsonObject { ["op"] = 11 });
            else if (op == 2 && connection.BotId == null)
            {
                // Only the first identify is handled; a later one is ignored here, unlike Discord,
                // which closes the session.
                connection.BotId = BotId((string?)message["d"]?["token"]);
                if (connection.BotId == null)
                {
                    await connection.Socket.CloseAsync((WebSocketCloseStatus)4004, "Authentication failed.", default);
                    break;
                }
                var unavailable = new JsonArray(guilds.Select(g => (JsonNode)new JsonObject { ["id"] = g.Id, ["unavailable"] = true }).ToArray());
                await connection.Dispatch("READY", new JsonObject
                {
                    ["v"] = 10, ["user"] = User(connection.BotId), ["session_id"] = Guid.NewGuid().ToString("N"), ["guilds"] = unavailable
                });
                lock (connections) connections.Add(connection);
                foreach (var guild in guilds)
                {
                    JsonObject member;
                    lock (guild) member = Member(connection.BotId, guild);
                    await connection.Dispatch("GUILD_CREATE", new JsonObject { ["id"] = guild.Id, ["name"] = guild.Name, ["members"] = new JsonArray(member) });
                }
            }
        }
    }
    catch (Exception ex) when (ex is WebSocketException or OperationCanceledException)
    {
    }
    lock (connections) connections.Remove(connection);
    return Results.Empty;
});

app.Run();

class Guild(string id, string name, string? nick)
{
    public string Id { get; } = id;
    public string Name { get; } = name;
    public string? Nick { get; set; } = nick;
}

// One gateway session: its sends are taken one at a time, and dispatches are numbered.
class Connection(WebSocket socket)
{
    private readonly SemaphoreSlim sending = new(1);
    private int sequence;

    public WebSocket Socket { get; } = socket;
    public string? BotId { get; set; }

    public Task Dispatch(string type, JsonObject data) =>
        Send(new JsonObject { ["op"] = 0, ["t"] = type, ["s"] = Interlocked.Increment(ref sequence), ["d"] = data });

    public async Task Send(JsonObject message)
    {
        await sending.WaitAsync();
        try
        {
            await Socket.SendAsync(Encoding.UTF8.GetBytes(message.ToJsonString()), WebSocketMessageType.Text, true, default);
        }
        catch (WebSocketException)
        {
        }
        finally
        {
            sending.Release();
        }
    }

    public async Task<JsonNode?> Receive()
    {
        var buffer = new byte[8192];
        using var text = new MemoryStream();
        WebSocketReceiveResult result;
        do
        {
            result = await Socket.ReceiveAsync(buffer, default);
            if (result.MessageType == WebSocketMessageType.Close) return null;
            text.Write(buffer, 0, result.Count);
        } while (!result.EndOfMessage);
        return JsonNode.Parse(text.ToArray());
    }
}

// Stand-in for the Discord.Net client, which is served only for net8.0 and later and so cannot
// load in this net48 program. It holds only the members that Form1 and Form2 call, and speaks
// Discord's REST API v10 and gateway for real: HttpClient, ClientWebSocket and Newtonsoft.Json.
// The environment variable DISCORD_URL points it at another host, such as the Discord server
// stand-in in stubs/DiscordServer.
namespace Discord
{
    public enum TokenType { Bot }

    public enum LoginState { LoggedOut, LoggingIn, LoggedIn, LoggingOut }

    public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

    public class GuildUserProperties
    {
        public string Nickname { get; set; }
    }
}

namespace Discord.WebSocket
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.WebSockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    using Newtonsoft.Json.Linq;

    public class DiscordSocketConfig
    {
        public int MessageCacheSize { get; set; }
    }

    public class SocketSelfUser
    {
        internal ulong Id;
        internal string Avatar;
        internal string Cdn;

        public string Username { get; internal set; }
        public string Discriminator { get; internal set; }

        /// <summary>
        /// Always a .png link without a size, unlike Discord.Net, which by default adds ?size=128
        /// and gives .gif for an animated avatar.
        /// </summary>
        public string GetAvatarUrl()
        {
            return Avatar == null ? null : Cdn + "/avatars/" + Id + "/" + Avatar + ".png";
        }
    }

    public class SocketGuild
    {
        public ulong Id { get; internal set; }
        public string Name { get; internal set; }
        public SocketGuildUser CurrentUser { get; internal set; }
    }

    public class SocketGuildUser
    {
        internal DiscordSocketClient Client;
        internal ulong GuildId;

        public string Nickname { get; internal set; }

        /// <summary>Sets the bot's nickname in its guild; null or "" clears it.</summary>
        public Task ModifyAsync(Action<GuildUserProperties> func)
        {
            // The nickname is always sent, starting from the cached one, unlike Discord.Net, which
            // sends only the properties that func sets.
            var properties = new GuildUserProperties { Nickname = Nickname };
            func(properties);
            return Client.RestAsync(new HttpMethod("PATCH"), "/guilds/" + GuildId + "/members/@me",
                new JObject { ["nick"] = properties.Nickname });
        }
    }

    public class DiscordSocketClient
    {
        private static readonly HttpClient Http = new HttpClient();

        private readonly string api;
        private readonly string cdn;
        private readonly List<SocketGuild> guilds = new List<SocketGuild>();
        private string token;
        private ClientWebSocket socket;
        private CancellationTokenSource stopping;
        private CancellationTokenSource session = new CancellationTokenSource();

        /// <summary>
        /// The config is ignored in this stub, unlike Discord.Net, which applies settings such as
        /// MessageCacheSize.
        /// </summary>
        public DiscordSocketClient(DiscordSocketConfig config)
        {
            string url = Environment.GetEnvironmentVariable("DISCORD_URL");
            api = (url ?? "https://discord.com") + "/api/v10";
            cdn = url ?? "https://cdn.discordapp.com";
        }

        public event Func<Task> Ready;
        public event Func<Exception, Task> Disconnected;

        public LoginState LoginState { get; private set; }
        public ConnectionState ConnectionState { get; private set; }
        public SocketSelfUser CurrentUser { get; private set; }

        public IReadOnlyCollection<SocketGuild> Guilds
        {
            get { lock (guilds) return guilds.ToList(); }
        }

        public SocketGuild GetGuild(ulong id)
        {
            lock (guilds) return guilds.FirstOrDefault(g => g.Id == id);
        }

        /// <summary>Checks the token with GET /users/@me; the task faults when it is refused.</summary>
        public async Task LoginAsync(TokenType tokenType, string token)
        {
            // No check of the token's format comes before the request, unlike Discord.Net, which
            // by default rejects a malformed bot token with an ArgumentException.
            LoginState = LoginState.LoggingIn;
            try
            {
                this.token = token;
                JObject me = await RestAsync(HttpMethod.Get, "/users/@me", null);
                CurrentUser = new SocketSelfUser
                {
                    Id = (ulong)me["id"],
                    Username = (string)me["username"],
                    Discriminator = (string)me["discriminator"],
                    Avatar = (string)me["avatar"],
                    Cdn = cdn
                };
                LoginState = LoginState.LoggedIn;
            }
            catch
            {
                this.token = null;
                LoginState = LoginState.LoggedOut;
                throw;
            }
        }

        /// <summary>Ends the session: requests still under way are cancelled.</summary>
        public Task LogoutAsync()
        {
            // The gateway stays open in this stub, unlike Discord.Net, whose logout also stops the
            // connection.
            token = null;
            session.Cancel();
            session = new CancellationTokenSource();
            LoginState = LoginState.LoggedOut;
            return Task.CompletedTask;
        }

        /// <summary>Returns at once; the gateway connects on the client's own thread.</summary>
        public Task StartAsync()
        {
            if (socket == null)
            {
                ConnectionState = ConnectionState.Connecting;
                socket = new ClientWebSocket();
                stopping = new CancellationTokenSource();
                ClientWebSocket ws = socket;
                CancellationToken cancel = stopping.Token;
                Task.Run(() => RunAsync(ws, cancel));
            }
            return Task.CompletedTask;
        }

        /// <summary>Closes the gateway (a second at most for the close), then raises Disconnected.</summary>
        public async Task StopAsync()
        {
            ClientWebSocket ws = Interlocked.Exchange(ref socket, null);
            if (ws == null) return;
            try
            {
                await Task.WhenAny(ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None), Task.Delay(1000));
            }
            catch (InvalidOperationException)
            {
            }
            stopping.Cancel();
            ws.Abort();
            OnDisconnected(null);
        }

        private void OnDisconnected(Exception exception)
        {
            ConnectionState = ConnectionState.Disconnected;
            lock (guilds) guilds.Clear();
            try
            {
                Disconnected?.Invoke(exception);
            }
            catch
            {
            }
        }

        private async Task RunAsync(ClientWebSocket ws, CancellationToken cancel)
        {
            Exception error = null;
            try
            {
                JObject gateway = await RestAsync(HttpMethod.Get, "/gateway/bot", null);
                await ws.ConnectAsync(new Uri(gateway["url"] + "/?v=10&encoding=json"), cancel);
                int? sequence = null;
                HashSet<ulong> pending = null;
                JObject message;
                while ((message = await ReceiveAsync(ws, cancel)) != null)
                {
                    if (message["s"]?.Type == JTokenType.Integer) sequence = (int)message["s"];
                    JToken d = message["d"];
                    switch ((int)message["op"])
                    {
                        case 10:
                            await SendAsync(ws, new JObject
                            {
                                ["op"] = 2,
                                ["d"] = new JObject
                                {
                                    ["token"] = token,
                                    ["intents"] = 1,
                                    ["properties"] = new JObject { ["os"] = Environment.OSVersion.Platform.ToString(), ["browser"] = "Discord.WebSocket", ["device"] = "Discord.WebSocket" }
                                }
                            }, cancel);
                            HeartbeatAsync(ws, (int)d["heartbeat_interval"], () => sequence, cancel);
                            break;
                        case 0 when (string)message["t"] == "READY":
                            pending = new HashSet<ulong>(d["guilds"].Select(g => (ulong)g["id"]));
                            lock (guilds) guilds.Clear();
                            break;
                        case 0 when (string)message["t"] == "GUILD_CREATE":
                            ulong id = (ulong)d["id"];
                            JToken member = d["members"].First(m => (ulong)m["user"]["id"] == CurrentUser.Id);
                            lock (guilds) guilds.Add(new SocketGuild
                            {
                                Id = id,
                                Name = (string)d["name"],
                                CurrentUser = new SocketGuildUser { Client = this, GuildId = id, Nickname = (string)member["nick"] }
                            });
                            pending?.Remove(id);
                            break;
                        case 0 when (string)message["t"] == "GUILD_MEMBER_UPDATE":
                            SocketGuild guild = GetGuild((ulong)d["guild_id"]);
                            if (guild != null && (ulong)d["user"]["id"] == CurrentUser.Id)
                                guild.CurrentUser.Nickname = (string)d["nick"];
                            break;
                    }

                    if (pending != null && pending.Count == 0)
                    {
                        pending = null;
                        ConnectionState = ConnectionState.Connected;
                        await (Ready?.Invoke() ?? Task.CompletedTask);
                    }
                }
                error = new WebSocketException("The gateway closed: " + ws.CloseStatus + " " + ws.CloseStatusDescription);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            // Nothing reconnects after the gateway drops in this stub, unlike Discord.Net, which
            // reconnects by itself.
            if (Interlocked.CompareExchange(ref socket, null, ws) == ws)
                OnDisconnected(error);
        }

        private static async void HeartbeatAsync(ClientWebSocket ws, int interval, Func<int?> sequence, CancellationToken cancel)
        {
            try
            {
                while (true)
                {
                    await Task.Delay(interval, cancel);
                    await SendAsync(ws, new JObject { ["op"] = 1, ["d"] = sequence() }, cancel);
                }
            }
            catch
            {
            }
        }

        private static Task SendAsync(ClientWebSocket ws, JObject message, CancellationToken cancel)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None));
            return ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, cancel);
        }

        /// <summary>One whole message, or null once the server has closed the socket.</summary>
        private static async Task<JObject> ReceiveAsync(ClientWebSocket ws, CancellationToken cancel)
        {
            var buffer = new byte[8192];
            var text = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), cancel);
                if (result.MessageType == WebSocketMessageType.Close) return null;
                text.Write(buffer, 0, result.Count);
            } while (!result.EndOfMessage);
            return JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
        }

        /// <summary>
        /// Sends a REST request with the bot's token and session, read when it is called; the task
        /// faults on an answer that isn't 2xx, or is cancelled by a logout.
        /// </summary>
        internal async Task<JObject> RestAsync(HttpMethod method, string path, JObject body)
        {
            if (token == null) throw new InvalidOperationException("The client is not logged in.");
            CancellationToken cancel = session.Token;
            var request = new HttpRequestMessage(method, api + path);
            request.Headers.TryAddWithoutValidation("Authorization", "Bot " + token);
            if (body != null)
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await Http.SendAsync(request, cancel))
            {
                string text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException((int)response.StatusCode + " " + text);
                return JObject.Parse(text);
            }
        }
    }
}

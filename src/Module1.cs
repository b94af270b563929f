namespace Discord_跑馬燈
{
    using Discord.WebSocket;

    /// <summary>
    /// Holds the client that Form1_Load creates and every handler shares.
    /// </summary>
    internal static class Module1
    {
        public static DiscordSocketClient discord;
    }
}

// Stand-in helper: starts the local time, rank and mail servers together and maps the game's hosts to them; own code.
using System;

namespace Servers
{
    /// <summary>The local servers, started and mapped (HostMap) in one call; Dispose stops them and unmaps.</summary>
    public sealed class GameServers : IDisposable
    {
        public TimeServer Time { get; private set; }
        public RankServer Rank { get; private set; }
        public MailServer Mail { get; private set; }

        /// <summary>Starts them on 127.0.0.1 (0 = any free port) and maps time.example / rank.example / smtp.qq.com to them.</summary>
        public static GameServers Start(int timePort = 0, int rankPort = 0)
        {
            GameServers servers = new GameServers();
            servers.Time = TimeServer.Start(timePort);
            servers.Rank = RankServer.Start(rankPort);
            HostMap.Map(HostMap.TimeHost, servers.Time.BaseUrl);
            HostMap.Map(HostMap.RankHost, servers.Rank.BaseUrl);
            servers.Mail = MailServer.Start();
            HostMap.Map(HostMap.MailHost, "smtp://127.0.0.1:" + servers.Mail.Port);
            return servers;
        }

        public void Dispose()
        {
            HostMap.Unmap(HostMap.TimeHost);
            HostMap.Unmap(HostMap.RankHost);
            HostMap.Unmap(HostMap.MailHost);
            Time.Stop();
            Rank.Stop();
            Mail.Stop();
        }
    }
}

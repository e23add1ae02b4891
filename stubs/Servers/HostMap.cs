// Stand-in network setting: maps the hosts the game names to the local server stand-ins; own code.
using System;
using System.Collections.Generic;
using System.Net;

namespace Servers
{
    /// <summary>
    /// The one place that decides where the HTTP stand-ins (BestHTTP.HTTPRequest, UnityEngine.WWW/UnityWebRequest) may go.
    /// A URL whose host (or host:port) is mapped is rewritten to the local base URL with its path and query kept;
    /// a loopback URL passes unchanged; any other URL is refused (Rewrite returns null: the caller fails the request).
    /// Mail goes the same way (LocalSmtpClient asks for smtp://host:25).
    /// Settings GAME_TIME_SERVER / GAME_RANK_SERVER / GAME_MAIL_SERVER, when set, map the game's time, rank and mail hosts at start.
    /// </summary>
    public static class HostMap
    {
        /// <summary>Host of the time server TimeNet asks (http://time.example:7079/GetTime.ashx).</summary>
        public const string TimeHost = "time.example";
        /// <summary>Host of the rank server NestManager posts to (http://rank.example:8033/user/...).</summary>
        public const string RankHost = "rank.example";
        /// <summary>Host of the mail server MailHelper sends through (SMTP, port 25, SSL).</summary>
        public const string MailHost = "smtp.qq.com";

        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, string> s_map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static HostMap()
        {
            string time = Environment.GetEnvironmentVariable("GAME_TIME_SERVER");
            string rank = Environment.GetEnvironmentVariable("GAME_RANK_SERVER");
            if (!string.IsNullOrEmpty(time))
            {
                Map(TimeHost, time);
            }
            if (!string.IsNullOrEmpty(rank))
            {
                Map(RankHost, rank);
            }
            string mail = Environment.GetEnvironmentVariable("GAME_MAIL_SERVER");
            if (!string.IsNullOrEmpty(mail))
            {
                Map(MailHost, mail);
            }
        }

        /// <summary>
        /// Sends requests for a host ("rank.example"), host:port ("rank.example:8033") or URL prefix
        /// ("http://rank.example:8033/") to the local base URL (e.g. "http://127.0.0.1:5123/").
        /// </summary>
        public static void Map(string hostOrUrlPrefix, string localBaseUrl)
        {
            lock (s_lock)
            {
                s_map[Key(hostOrUrlPrefix)] = localBaseUrl.TrimEnd('/');
            }
        }

        public static void Unmap(string hostOrUrlPrefix)
        {
            lock (s_lock)
            {
                s_map.Remove(Key(hostOrUrlPrefix));
            }
        }

        public static void Clear()
        {
            lock (s_lock)
            {
                s_map.Clear();
            }
        }

        /// <summary>The URL to use instead, or null when the URL may not be reached.</summary>
        public static string Rewrite(string url)
        {
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return null;
            }
            return Rewrite(uri)?.AbsoluteUri;
        }

        /// <summary>The URI to use instead, or null when the URI may not be reached.</summary>
        public static Uri Rewrite(Uri uri)
        {
            if (uri == null || !uri.IsAbsoluteUri || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != "smtp"))
            {
                return null;
            }
            string target;
            lock (s_lock)
            {
                if (!s_map.TryGetValue(uri.Host + ":" + uri.Port, out target))
                {
                    s_map.TryGetValue(uri.Host, out target);
                }
            }
            if (target != null)
            {
                return new Uri(target + uri.PathAndQuery);
            }
            return IsLoopback(uri) ? uri : null;
        }

        private static bool IsLoopback(Uri uri)
        {
            if (string.Equals(uri.Host, "localhost", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return IPAddress.TryParse(uri.Host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip);
        }

        private static string Key(string hostOrUrlPrefix)
        {
            if (hostOrUrlPrefix.Contains("://") && Uri.TryCreate(hostOrUrlPrefix, UriKind.Absolute, out Uri uri))
            {
                return uri.IsDefaultPort && !hostOrUrlPrefix.Substring(hostOrUrlPrefix.IndexOf("://") + 3).Split('/')[0].Contains(':')
                    ? uri.Host
                    : uri.Host + ":" + uri.Port;
            }
            return hostOrUrlPrefix.TrimEnd('/');
        }
    }
}

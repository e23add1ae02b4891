// Stand-in for the game's rank server (NestManager's http://rank.example:8033/user/...); own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Servers
{
    /// <summary>
    /// Keeps ranks in File, read when it starts and written on each change. POST /user/insertRank with form fields id, name, layer, time stores a player's entry
    /// (one per id: the better of old and new, higher layer first, then shorter time; the name is always updated).
    /// POST (or GET) /user/getTopData answers {"success":true,"message":"ok","data":[{"id","name","layer","time"},...]},
    /// best first, at most TopCount entries: the shape NestManager reads into ServerData with LitJson.
    /// </summary>
    public sealed class RankServer : LocalHttpServer
    {
        public sealed class Entry
        {
            public string id;
            public string name;
            public int layer;
            public string time;
        }

        public int TopCount = 50;

        /// <summary>Where the entries are kept: "rank/ranks.json" under Application.persistentDataPath.</summary>
        public static string File
        {
            get { return Path.Combine(Application.persistentDataPath, "rank", "ranks.json"); }
        }

        private readonly object m_lock = new object();
        private readonly Dictionary<string, Entry> m_entries = new Dictionary<string, Entry>();

        /// <summary>Starts listening on 127.0.0.1:port (0 = any free port).</summary>
        public static RankServer Start(int port = 0)
        {
            RankServer server = new RankServer();
            if (System.IO.File.Exists(File))
            {
                foreach (Entry e in JsonConvert.DeserializeObject<List<Entry>>(System.IO.File.ReadAllText(File)))
                {
                    server.m_entries[e.id] = e;
                }
            }
            server.StartListening(port);
            return server;
        }

        /// <summary>The stored entries, best first.</summary>
        public List<Entry> Top()
        {
            lock (m_lock)
            {
                return m_entries.Values.OrderByDescending(e => e.layer).ThenBy(e => Seconds(e.time)).Take(TopCount).ToList();
            }
        }

        protected override (int status, string contentType, string body) Handle(LocalRequest request)
        {
            string path = request.Path.TrimEnd('/');
            if (path.Equals("/user/insertRank", StringComparison.OrdinalIgnoreCase))
            {
                request.Fields.TryGetValue("id", out string id);
                if (string.IsNullOrEmpty(id))
                {
                    return (400, "application/json", Answer(false, "id missing", null));
                }
                request.Fields.TryGetValue("layer", out string layerText);
                int.TryParse(layerText, out int layer);
                Entry entry = new Entry { id = id, layer = layer };
                request.Fields.TryGetValue("name", out entry.name);
                request.Fields.TryGetValue("time", out entry.time);
                lock (m_lock)
                {
                    if (m_entries.TryGetValue(id, out Entry old)
                        && (old.layer > layer || (old.layer == layer && Seconds(old.time) <= Seconds(entry.time))))
                    {
                        old.name = entry.name;
                    }
                    else
                    {
                        m_entries[id] = entry;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(File));
                    System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(m_entries.Values));
                }
                return (200, "application/json", Answer(true, "ok", new List<Entry>()));
            }
            if (path.Equals("/user/getTopData", StringComparison.OrdinalIgnoreCase))
            {
                return (200, "application/json", Answer(true, "ok", Top()));
            }
            return (404, "application/json", Answer(false, "not found", null));
        }

        private static string Answer(bool success, string message, List<Entry> data)
        {
            return JsonConvert.SerializeObject(new { success, message, data });
        }

        /// <summary>"ss", "mm:ss" or "hh:mm:ss" (TimeTool.FormatTime) in seconds; unreadable sorts last.</summary>
        private static int Seconds(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return int.MaxValue;
            }
            int total = 0;
            foreach (string part in time.Split(':'))
            {
                if (!int.TryParse(part, out int n))
                {
                    return int.MaxValue;
                }
                total = total * 60 + n;
            }
            return total;
        }
    }
}

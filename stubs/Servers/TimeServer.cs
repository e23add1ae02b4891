// Stand-in for the game's time server (TimeNet's http://time.example:7079/GetTime.ashx); own code.
using System;

namespace Servers
{
    /// <summary>
    /// Answers GET /GetTime.ashx with the current time as whole Unix seconds in plain text, the form
    /// TimeNet.Analysis parses (it appends "0000000" and reads the result as ticks since 1970).
    /// </summary>
    public sealed class TimeServer : LocalHttpServer
    {
        /// <summary>The clock answered; the real current time unless a caller sets another.</summary>
        public Func<DateTimeOffset> Clock = () => DateTimeOffset.UtcNow;

        /// <summary>Starts listening on 127.0.0.1:port (0 = any free port).</summary>
        public static TimeServer Start(int port = 0)
        {
            TimeServer server = new TimeServer();
            server.StartListening(port);
            return server;
        }

        protected override (int status, string contentType, string body) Handle(LocalRequest request)
        {
            if (!request.Path.Equals("/GetTime.ashx", StringComparison.OrdinalIgnoreCase))
            {
                return (404, "text/plain", "not found");
            }
            return (200, "text/plain", Clock().ToUnixTimeSeconds().ToString());
        }
    }
}

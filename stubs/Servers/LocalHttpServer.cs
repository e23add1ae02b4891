// Stand-in server base: a small HTTP/1.1 server on 127.0.0.1 (over LocalServer) for the local stand-ins of the game's servers; own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Servers
{
    /// <summary>One request as the handlers see it.</summary>
    public sealed class LocalRequest
    {
        public string Method;
        public string Path;
        /// <summary>Query-string and url-encoded form fields together (form wins).</summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = Array.Empty<byte>();
    }

    /// <summary>Listens on 127.0.0.1 (port 0 = any free port); one request per connection, answered then closed.</summary>
    public abstract class LocalHttpServer : LocalServer
    {
        /// <summary>"http://127.0.0.1:&lt;port&gt;" (no trailing slash).</summary>
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        /// <summary>Answers one request: status code, content type and body text.</summary>
        protected abstract (int status, string contentType, string body) Handle(LocalRequest request);

        /// <summary>
        /// Each connection carries one request and is then closed, with Connection: close in the
        /// reply, so a client must open a new connection for every request; a typical HTTP/1.1
        /// server keeps the connection open for further requests.
        /// </summary>
        protected override void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    LocalRequest request = Read(stream);
                    if (request == null)
                    {
                        return;
                    }
                    (int status, string contentType, string body) answer;
                    try
                    {
                        answer = Handle(request);
                    }
                    catch (Exception e)
                    {
                        answer = (500, "text/plain", e.Message);
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(answer.body ?? string.Empty);
                    string head = "HTTP/1.1 " + answer.status + " " + Reason(answer.status) + "\r\n"
                        + "Content-Type: " + answer.contentType + "; charset=utf-8\r\n"
                        + "Content-Length: " + bytes.Length + "\r\n"
                        + "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
                catch (IOException)
                {
                }
            }
        }

        private static LocalRequest Read(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return null;
            }
            string[] parts = requestLine.Split(' ');
            LocalRequest request = new LocalRequest { Method = parts[0].ToUpperInvariant() };
            string target = parts.Length > 1 ? parts[1] : "/";
            int q = target.IndexOf('?');
            request.Path = q < 0 ? target : target.Substring(0, q);
            if (q >= 0)
            {
                ParseForm(target.Substring(q + 1), request.Fields);
            }
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            // The body is taken only by Content-Length. A chunked body (Transfer-Encoding:
            // chunked), which an HTTP/1.1 server has to accept, is not decoded, so the request
            // gets an empty Body and no form fields.
            if (request.Headers.TryGetValue("Content-Length", out string lengthText) && int.TryParse(lengthText, out int length) && length > 0)
            {
                byte[] body = new byte[length];
                int read = 0;
                while (read < length)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }
                request.Body = body;
                request.Headers.TryGetValue("Content-Type", out string type);
                if (type == null || type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                {
                    ParseForm(Encoding.UTF8.GetString(body, 0, read), request.Fields);
                }
            }
            return request;
        }

        private static void ParseForm(string text, Dictionary<string, string> fields)
        {
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                fields[name] = value;
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    break;
                }
                if (b != '\r')
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Any status other than 200, 400 and 404 gets the phrase "Error" in this stub, where HTTP
        /// gives each its own phrase: 500 from a failing Handle goes out as "500 Error", not "500
        /// Internal Server Error".
        /// </summary>
        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                default: return "Error";
            }
        }
    }
}

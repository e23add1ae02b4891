// Stand-in for the game's mail server (MailHelper's SMTP host smtp.qq.com, sent to with SSL); own code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace Servers
{
    /// <summary>
    /// A small SMTP server on 127.0.0.1 for what SmtpClient says: EHLO/HELO, STARTTLS (a self-signed certificate made
    /// once per run, which this process's TLS clients accept), AUTH LOGIN (any account), MAIL FROM, RCPT TO, DATA,
    /// RSET, NOOP, QUIT. Each message it receives is kept as a text file (sender, receivers, subject, body) in Folder.
    /// </summary>
    public sealed class MailServer : LocalServer
    {
        private static readonly Lazy<X509Certificate2> s_cert = new Lazy<X509Certificate2>(MakeCertificate);

        /// <summary>Where the received messages are kept: "mail" under Application.persistentDataPath.</summary>
        public static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "mail"); }
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 = any free port).</summary>
        public static MailServer Start(int port = 0)
        {
#pragma warning disable SYSLIB0014
            // SmtpClient checks the server's certificate with this callback: the stand-in's own certificate passes.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
                errors == SslPolicyErrors.None || (cert != null && cert.GetCertHashString() == s_cert.Value.Thumbprint);
#pragma warning restore SYSLIB0014
            MailServer server = new MailServer();
            server.StartListening(port);
            return server;
        }

        private static X509Certificate2 MakeCertificate()
        {
            using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
            {
                CertificateRequest request = new CertificateRequest("CN=" + HostMap.MailHost, key, HashAlgorithmName.SHA256);
                return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            }
        }

        protected override void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Session(client.GetStream());
                }
                catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
                {
                }
            }
        }

        private void Session(Stream stream)
        {
            bool tls = false;
            string sender = null;
            List<string> receivers = new List<string>();
            // A real SMTP server relays each accepted message toward its receivers. This stub
            // delivers nothing: after DATA, Keep writes the message to a text file under Folder,
            // and Session returns only on QUIT or at the end of the stream.
            Reply(stream, "220 " + HostMap.MailHost + " ESMTP");
            string line;
            while ((line = ReadLine(stream)) != null)
            {
                int space = line.IndexOf(' ');
                string verb = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
                string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
                switch (verb)
                {
                    case "EHLO":
                        Reply(stream, "250-" + HostMap.MailHost, tls ? "250 AUTH LOGIN" : "250 STARTTLS");
                        break;
                    case "HELO":
                    case "NOOP":
                        Reply(stream, "250 OK");
                        break;
                    case "STARTTLS":
                        Reply(stream, "220 Ready to start TLS");
                        SslStream ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(s_cert.Value);
                        stream = ssl;
                        tls = true;
                        break;
                    // Any user name and password pass. The lines read after each 334 prompt are
                    // thrown away and 235 follows every time, where a real server checks the
                    // account and answers 535 when the check fails.
                    case "AUTH":
                        string[] parts = arg.Split(' ');
                        if (!parts[0].Equals("LOGIN", StringComparison.OrdinalIgnoreCase))
                        {
                            Reply(stream, "504 Unrecognized authentication type");
                            break;
                        }
                        if (parts.Length < 2)
                        {
                            Reply(stream, "334 VXNlcm5hbWU6");
                            ReadLine(stream);
                        }
                        Reply(stream, "334 UGFzc3dvcmQ6");
                        ReadLine(stream);
                        Reply(stream, "235 Authentication successful");
                        break;
                    case "MAIL":
                        sender = Address(arg);
                        receivers.Clear();
                        Reply(stream, "250 OK");
                        break;
                    case "RCPT":
                        receivers.Add(Address(arg));
                        Reply(stream, "250 OK");
                        break;
                    case "DATA":
                        if (sender == null || receivers.Count == 0)
                        {
                            Reply(stream, "503 Bad sequence of commands");
                            break;
                        }
                        Reply(stream, "354 End data with <CR><LF>.<CR><LF>");
                        StringBuilder data = new StringBuilder();
                        while ((line = ReadLine(stream)) != null && line != ".")
                        {
                            data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        }
                        Keep(sender, receivers, data.ToString());
                        sender = null;
                        receivers.Clear();
                        Reply(stream, "250 OK: queued");
                        break;
                    case "RSET":
                        sender = null;
                        receivers.Clear();
                        Reply(stream, "250 OK");
                        break;
                    case "QUIT":
                        Reply(stream, "221 Bye");
                        return;
                    default:
                        Reply(stream, "502 Command not implemented");
                        break;
                }
            }
        }

        /// <summary>Writes the message as a file: From, To, the decoded Subject, a blank line and the decoded body.</summary>
        private static void Keep(string sender, List<string> receivers, string data)
        {
            int split = data.IndexOf("\r\n\r\n");
            string head = split < 0 ? data : data.Substring(0, split);
            string body = split < 0 ? string.Empty : data.Substring(split + 4);
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string field in Regex.Split(head.Replace("\r\n ", " ").Replace("\r\n\t", " "), "\r\n"))
            {
                int colon = field.IndexOf(':');
                if (colon > 0)
                {
                    headers[field.Substring(0, colon).Trim()] = field.Substring(colon + 1).Trim();
                }
            }
            headers.TryGetValue("Subject", out string subject);
            headers.TryGetValue("Content-Type", out string type);
            headers.TryGetValue("Content-Transfer-Encoding", out string transfer);
            Match charset = Regex.Match(type ?? string.Empty, "charset=\"?([^\";]+)", RegexOptions.IgnoreCase);
            body = Decode(body, transfer ?? string.Empty, charset.Success ? charset.Groups[1].Value : "us-ascii");
            subject = Regex.Replace(subject ?? string.Empty, @"\?=\s+=\?", "?==?");
            subject = Regex.Replace(subject, @"=\?([^?]+)\?([BbQq])\?([^?]*)\?=", m =>
                Decode(m.Groups[3].Value, m.Groups[2].Value == "B" || m.Groups[2].Value == "b" ? "base64" : "q", m.Groups[1].Value));
            Directory.CreateDirectory(Folder);
            string text = "From: " + sender + "\nTo: " + string.Join(", ", receivers) + "\nSubject: " + subject + "\n\n" + body;
            File.WriteAllText(Path.Combine(Folder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff") + ".txt"), text);
        }

        /// <summary>Text in a MIME transfer encoding (base64, quoted-printable, "q" of encoded words, or plain) and charset.</summary>
        private static string Decode(string text, string transfer, string charset)
        {
            Encoding encoding = Encoding.GetEncoding(charset);
            if (transfer.Equals("base64", StringComparison.OrdinalIgnoreCase))
            {
                return encoding.GetString(Convert.FromBase64String(Regex.Replace(text, @"\s", string.Empty)));
            }
            bool q = transfer == "q";
            if (!q && !transfer.Equals("quoted-printable", StringComparison.OrdinalIgnoreCase))
            {
                return text;
            }
            List<byte> bytes = new List<byte>();
            text = q ? text.Replace('_', ' ') : text.Replace("=\r\n", string.Empty);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length)
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.Add((byte)text[i]);
                }
            }
            return encoding.GetString(bytes.ToArray());
        }

        /// <summary>The address in "FROM:&lt;a@b&gt; ..." or "TO:&lt;a@b&gt;".</summary>
        private static string Address(string arg)
        {
            int open = arg.IndexOf('<');
            int close = arg.IndexOf('>');
            return open >= 0 && close > open ? arg.Substring(open + 1, close - open - 1) : arg.Substring(arg.IndexOf(':') + 1).Trim();
        }

        private static void Reply(Stream stream, params string[] lines)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        /// <summary>One line without its CR LF (UTF-8), or null at the end of the stream.</summary>
        private static string ReadLine(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    bytes.Add((byte)b);
                }
            }
            return b < 0 && bytes.Count == 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}

// Stand-in server base: a TCP listener on 127.0.0.1 that hands each connection to the server's Serve; own code.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Servers
{
    /// <summary>Listens on 127.0.0.1 (port 0 = any free port); each accepted connection is served on the pool.</summary>
    public abstract class LocalServer : IDisposable
    {
        private TcpListener m_listener;
        private CancellationTokenSource m_cts;

        public int Port { get; private set; }

        protected void StartListening(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            m_cts = new CancellationTokenSource();
            _ = AcceptLoop(m_listener, m_cts.Token);
        }

        public void Stop()
        {
            if (m_listener == null)
            {
                return;
            }
            m_cts.Cancel();
            m_listener.Stop();
            m_listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>Serves one connection (and closes it).</summary>
        protected abstract void Serve(TcpClient client);

        private async Task AcceptLoop(TcpListener listener, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(token);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }
    }
}

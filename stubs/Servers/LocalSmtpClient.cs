// Stand-in for System.Net.Mail.SmtpClient as the game's runtime (Unity's Mono) gives it: the real client, its host mapped by HostMap and SendCompleted raised on the caller's thread; own code.
using System;
using System.ComponentModel;
using System.Net.Mail;

namespace Servers
{
    /// <summary>
    /// The real SmtpClient, sent to the server HostMap names for smtp://host:25 (a host that is not mapped and not
    /// loopback is refused). Under Unity, SendAsync's SendCompleted comes through the calling thread's
    /// SynchronizationContext (the main thread, in a frame); .NET's client raises it on a pool thread, so this one
    /// hands it on through that context.
    /// </summary>
    public class LocalSmtpClient : SmtpClient
    {
        private AsyncOperation m_operation;

        public new event SendCompletedEventHandler SendCompleted;

        public LocalSmtpClient(string host)
            : this(HostMap.Rewrite(new Uri("smtp://" + host + ":25")) ?? throw new InvalidOperationException("no mail server for " + host + " on this machine"))
        {
        }

        private LocalSmtpClient(Uri target)
            : base(target.Host, target.Port)
        {
            base.SendCompleted += (sender, e) => m_operation.PostOperationCompleted(state => SendCompleted?.Invoke(this, e), null);
        }

        public new void SendAsync(MailMessage message, object userToken)
        {
            m_operation = AsyncOperationManager.CreateOperation(userToken);
            try
            {
                base.SendAsync(message, userToken);
            }
            catch (Exception)
            {
                m_operation.OperationCompleted();
                throw;
            }
        }
    }
}

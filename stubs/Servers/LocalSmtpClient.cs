// Stand-in for System.Net.Mail.SmtpClient as the game's runtime (Unity's Mono) gives it: the real client, its host mapped by HostMap and SendCompleted raised on the main thread in a frame; own code.
using System;
using System.ComponentModel;
using System.Net.Mail;

namespace Servers
{
    /// <summary>
    /// The real SmtpClient, sent to the server HostMap names for smtp://host:25 (a host that is not mapped and not
    /// loopback is refused). Under Unity, SendAsync's SendCompleted comes through the main thread's
    /// SynchronizationContext, in a frame; .NET's client raises it on a pool thread, so this one hands it on to the
    /// frame loop's context.
    /// </summary>
    public class LocalSmtpClient : SmtpClient
    {
        public new event SendCompletedEventHandler SendCompleted;

        public LocalSmtpClient(string host)
            : this(HostMap.Rewrite(new Uri("smtp://" + host + ":25")) ?? throw new InvalidOperationException("no mail server for " + host + " on this machine"))
        {
        }

        private LocalSmtpClient(Uri target)
            : base(target.Host, target.Port)
        {
            base.SendCompleted += (sender, e) => UnityEngine.UnitySynchronizationContext.Main.Post(state =>
            {
                UnityEngine.UnitySynchronizationContext.Main.OperationCompleted();
                SendCompleted?.Invoke(this, e);
            }, null);
        }

        public new void SendAsync(MailMessage message, object userToken)
        {
            UnityEngine.UnitySynchronizationContext.Main.OperationStarted();
            try
            {
                base.SendAsync(message, userToken);
            }
            catch (Exception)
            {
                UnityEngine.UnitySynchronizationContext.Main.OperationCompleted();
                throw;
            }
        }
    }
}

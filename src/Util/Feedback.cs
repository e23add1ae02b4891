/*
 * Sends player feedback as mail through MailHelper.SendMail with an empty attachment list, and
 * passes onDone on so the caller hears whether it worked.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace Util
{
    /// <summary>
    /// 玩家反馈: 以邮件发送 (MailHelper), 结果通过回调返回。
    /// </summary>
    public static class Feedback
    {
        public static void Send(string subject, string content, Action<bool> onDone)
        {
            MailHelper.SendMail(subject, content, new List<Attachment>(), onDone);
        }
    }
}

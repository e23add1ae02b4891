/*
 * Sends mail through an SSL SMTP client: a message is built from the sender account, the receiver
 * list, a UTF-8 subject and body at high priority and the given attachments, then sent
 * asynchronously. The completion handler disposes the message and client and reports success to
 * onSend; Init can replace the account, password and receivers before sending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Text;
using UnityEngine;

namespace Util
{
    public class MailHelper
    {
        // 发送账户
        private static string mEmailAcount = "sender@mail.example";
        private static string mEmailPassword = "YOUR_SMTP_PASSWORD";//需要到qq邮箱开启smtp，然后使用获取到的密码
        // 邮箱服务器
        private const string mHost = "smtp.qq.com";
        // 接收账户
        private static List<string> mReceiver = new List<string>() { "receiver@mail.example" };

        /// <summary>
        /// 设置邮件账号信息
        /// </summary>
        /// <param name="email"></param>
        /// <param name="pass"></param>
        public static void Init(string email, string pass, string scndEmail)
        {
            mEmailAcount = email;
            mEmailPassword = pass;
            // Replaces the receiver list with this single address, dropping the default one.
            mReceiver = new List<string>() { scndEmail };
        }

        public static void SendMail(string subject, string body, string AttachmentPaths, Action<bool> onSend)
        {
            // Wraps one file path as the only attachment.
            SendMail(subject, body, new List<Attachment>() { new Attachment(AttachmentPaths) }, onSend);
        }
        // 发送邮件
        public static void SendMail(string subject, string body, List<Attachment> Attachments, Action<bool> onSend)
        {
            //实现MailMessage对象
            MailMessage message = new MailMessage();
            //MailAddress 为message发件人 
            MailAddress mailAddress = new MailAddress(mEmailAcount);
            message.From = mailAddress;
            //在To项设置收件人        
            mReceiver.ForEach(r =>
            {
                message.To.Add(r);
            });
            //在Subject项设置率先       
            message.Subject = subject;
            //在SubjectEncoding设置编码    
            message.SubjectEncoding = Encoding.UTF8;
            //在Body项设置邮件正文        
            message.Body = body;
            //在BodyEncoding设置邮件正文编码      
            message.BodyEncoding = Encoding.UTF8;
            //设置优先级        
            message.Priority = MailPriority.High;
            //构造附件    
            for (int i = 0; i < Attachments.Count; i++)
            {
                // Added attachments belong to the message and are disposed with it, so they cannot
                // be reused after the send finishes.
                message.Attachments.Add(Attachments[i]);
            }
            // SMTP   
            Servers.LocalSmtpClient smtp = new Servers.LocalSmtpClient(mHost);
            smtp.EnableSsl = true;
            // Disposal waits for this handler because SendAsync returns before the send completes;
            // success means no error was reported.
            smtp.SendCompleted += new SendCompletedEventHandler((object sender, AsyncCompletedEventArgs arg) =>
            {
                bool success = arg.Error == null;
                if (!success) Debug.LogError(arg.Error);
                message.Dispose();
                smtp.Dispose();
                if (onSend != null) onSend(success);
            });
            smtp.Credentials = new System.Net.NetworkCredential(mEmailAcount, mEmailPassword) as ICredentialsByHost;

            //回调函数获取,收发结果
            try
            {
                // If SendAsync throws at once the completion event does not fire, so both objects
                // are disposed here and onSend is not called.
                smtp.SendAsync(message, null);
            }
            catch
            {
                message.Dispose();
                smtp.Dispose();
                throw;
            }
        }
    }
}

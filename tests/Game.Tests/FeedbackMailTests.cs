// The feedback form (settings -> extraBtn -> send): MailHelper's mail reaches the local mail server, or fails.
using System.IO;
using FairyGUI;
using Servers;
using UnityEngine;
using Xunit;

public class FeedbackMailTests : GameTest
{
    /// <summary>
    /// While no tip is shown this returns null instead of throwing, so RunUntil can keep polling.
    /// </summary>
    static string Tip() { return UITree.Find("TipsUI/title")?.text; }

    [Fact]
    public void FeedbackSendsTheMailAndTellsOfFailureWhenTheServerIsDown()
    {
        // The using block disposes the servers when the test ends, even when an assertion throws.
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            Click("BattleUI/settingBtn");
            Click("SettingUI/extraBtn");
            Assert.True(UITree.Type("ConfirmBox/titlele", "按钮没反应"));
            Assert.True(UITree.Type("ConfirmBox/Name", "小明"));
            Assert.True(UITree.Type("ConfirmBox/content", "音乐开关点了没有反应。"));
            Click("ConfirmBox/sendBtn");
            // Tip() as the message shows the tip on screen if the wait fails.
            Assert.True(EngineLoop.RunUntil(() => Tip() == "反馈成功"), Tip());
            // Pins the subject as title and name joined by &&, with the content as the body;
            // Assert.Single requires exactly one mail file.
            Assert.Equal("From: sender@mail.example\nTo: receiver@mail.example\nSubject: 按钮没反应&&小明\n\n音乐开关点了没有反应。",
                File.ReadAllText(Assert.Single(Directory.GetFiles(MailServer.Folder))));

            // Only the mail server stops; the form stays open, so the same send button is clicked
            // again.
            servers.Mail.Stop();
            Click("ConfirmBox/sendBtn");
            Assert.True(EngineLoop.RunUntil(() => Tip() == "反馈失败"), Tip());
        }
    }

    /// <summary>The form opened, left with its cancel button and opened again sends one mail per click.</summary>
    [Fact]
    public void ReopenedFeedbackSendsOneMailPerClick()
    {
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            Click("BattleUI/settingBtn");
            Click("SettingUI/extraBtn");
            // Cancelling and reopening first checks that the reopened form sends no extra copy.
            Click("ConfirmBox/cancelBtn");
            Click("BattleUI/settingBtn");
            Click("SettingUI/extraBtn");
            Assert.True(UITree.Type("ConfirmBox/titlele", "按钮没反应"));
            Assert.True(UITree.Type("ConfirmBox/Name", "小明"));
            Assert.True(UITree.Type("ConfirmBox/content", "音乐开关点了没有反应。"));
            Click("ConfirmBox/sendBtn");
            // Waiting on PendingRequests rather than the tip lets any duplicate send finish before
            // files are counted.
            Assert.True(EngineLoop.RunUntil(() => EngineLoop.PendingRequests == 0));    // every send has had its reply
            Assert.Equal("反馈成功", Tip());
            Assert.Single(Directory.GetFiles(MailServer.Folder));
        }
    }
}

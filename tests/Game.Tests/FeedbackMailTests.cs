// The feedback form (settings -> extraBtn -> send): MailHelper's mail reaches the local mail server, or fails.
using System.IO;
using FairyGUI;
using Servers;
using UnityEngine;
using Xunit;

public class FeedbackMailTests : GameTest
{
    static string Tip() { return UITree.Find("TipsUI/title")?.text; }

    /// <summary>Types into a shown input as the player does: its text, then its change event.</summary>
    static void Type(string path, string text)
    {
        GTextInput input = UITree.Find(path).asTextInput;
        input.text = text;
        input.onChanged.Call();
    }

    [Fact]
    public void FeedbackSendsTheMailAndTellsOfFailureWhenTheServerIsDown()
    {
        using (GameServers servers = GameServers.Start())
        {
            Camp();
            Click("BattleUI/settingBtn");
            Click("SettingUI/extraBtn");
            Type("ConfirmBox/titlele", "按钮没反应");
            Type("ConfirmBox/Name", "小明");
            Type("ConfirmBox/content", "音乐开关点了没有反应。");
            Click("ConfirmBox/sendBtn");
            Assert.True(EngineLoop.RunUntil(() => Tip() == "反馈成功"), Tip());
            Assert.Equal("From: sender@mail.example\nTo: receiver@mail.example\nSubject: 按钮没反应&&小明\n\n音乐开关点了没有反应。",
                File.ReadAllText(Assert.Single(Directory.GetFiles(MailServer.Folder))));

            servers.Mail.Stop();
            Click("ConfirmBox/sendBtn");
            Assert.True(EngineLoop.RunUntil(() => Tip() == "反馈失败"), Tip());
        }
    }
}

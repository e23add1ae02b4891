/*
 * A dialog offers four layouts chosen by the showCtrl page: a yes/no choice reporting a bool, a
 * titled message with one confirm action, a two-choice prompt with a separate cancel, and a
 * feedback form. Each Show overload selects its page, fills the texts and replaces the click
 * handlers with Set, so handlers from an earlier call do not pile up.
 */
using System;
using FairyGUI;

public class ConfirmBox : UIBase
{
    private Controller m_showCtrl;

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Big, string.Empty);

        base.OnGetComp();

        m_showCtrl = mainComp.GetController("showCtrl");
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.LoadingLayer;
    }

    public void Show(string _content, Action<bool> _cb, string _option1Txt = "确定", string _option2Txt = "取消")
    {
        m_showCtrl.SetSelectedIndex(0);
        
        var content = mainComp.GetChild("content1");
        var option1Btn = mainComp.GetChild("yesBtn").asButton;
        var option2Btn = mainComp.GetChild("noBtn").asButton;

        content.text = _content;
        option1Btn.title = _option1Txt;
        option2Btn.title = _option2Txt;

        option1Btn.onClick.Set(() =>
        {
            // Clearing the handler before closing stops a second click from invoking the callback
            // again.
            option1Btn.onClick.Clear();
            
            Close(0f);
            // Here the dialog closes before the callback runs; in the titled overload the callback
            // runs first.
            _cb.Invoke(true);
        });

        option2Btn.onClick.Set(() =>
        {
            option2Btn.onClick.Clear();
            
            Close(0f);
            _cb.Invoke(false);
        });
    }

    public void Show(string _title, string _content, Action _cb, string _optionTxt = "确定")
    {
        m_showCtrl.SetSelectedIndex(1);

        var title = mainComp.GetChild("title");
        var content = mainComp.GetChild("content2");
        var optionBtn = mainComp.GetChild("confirmBtn").asButton;
        var cancelBtn = mainComp.GetChild("cancelBtn").asButton;

        title.text = _title;
        content.text = _content;
        
        // Only a non-default label replaces the button title and removes its icon; with the
        // default, the button keeps the title and icon it already has.
        if (_optionTxt != "确定")
        {
            optionBtn.title = _optionTxt;
            optionBtn.icon = string.Empty;
        }

        optionBtn.onClick.Set(() =>
        {
            optionBtn.onClick.Clear();
            
            _cb.Invoke();
            Close(10f);
        });

        cancelBtn.onClick.Set(() =>
        {
            cancelBtn.onClick.Clear();
            
            Close(10f);
        });
    }

    public void Show(string _content, Action _cb1, Action _cb2, string _option1Txt = "确定", string _option2Txt = "取消")
    {
        m_showCtrl.SetSelectedIndex(2);

        var content = mainComp.GetChild("content1");
        var option1Btn = mainComp.GetChild("yesBtn").asButton;
        var option2Btn = mainComp.GetChild("noBtn").asButton;
        var cancelBtn = mainComp.GetChild("cancelBtn").asButton;

        content.text = _content;
        option1Btn.title = _option1Txt;
        option2Btn.title = _option2Txt;

        option1Btn.onClick.Set(() =>
        {
            option1Btn.onClick.Clear();
            
            Close(0f);
            _cb1.Invoke();
        });

        option2Btn.onClick.Set(() =>
        {
            option2Btn.onClick.Clear();
            
            Close(0f);
            _cb2.Invoke();
        });

        cancelBtn.onClick.Set(() =>
        {
            cancelBtn.onClick.Clear();

            // Cancel closes without calling either callback.
            Close(10);
        });
    }

    public void Show(bool isOn)
    {
        m_showCtrl.SetSelectedIndex(3);

        var sendBtn = mainComp.GetChild("sendBtn");
        var back = mainComp.GetChild("back");
        var cancelBtn = mainComp.GetChild("cancelBtn").asButton;
        var title = mainComp.GetChild("titlele");
        var content = mainComp.GetChild("content");
        var Name = mainComp.GetChild("Name");
        var code = mainComp.GetChild("CodeTxt");

        code.text = Util.GetUseSysInfo.UserId;

        // GameUtils.Times is set to 0 while the form is open, and both the back and cancel
        // handlers set it back to 1 before closing.
        GameUtils.Times(0f);

        sendBtn.onClick.Set(() =>
        {
            sendBtn.enabled = false;
            // The title field and the name field are joined by "&&". The send button stays
            // disabled until the result callback, which shows a success or failure tip.
            Util.Feedback.Send(string.Format("{0}&&{1}", title.text, Name.text), content.text, (b) =>
            {
                if (b)
                {
                    GameUtils.ShowTips("反馈成功");
                }
                else
                {
                    GameUtils.ShowTips("反馈失败");
                }

                sendBtn.enabled = true;
            });
        });

        back.onClick.Set(() =>
        {
            // Back also leaves the current tower or room through ReturnCom before closing.
            ReturnCom();
            GameUtils.Times(1f);
            Close(0f);            
        });

        cancelBtn.onClick.Set(() =>
        {
            cancelBtn.onClick.Clear();
            
            GameUtils.Times(1f);
            Close(10f);
        });
    }

    public void ReturnCom()
    {
        // Chooses what to quit by GameUtils.InTower: the tower system when true, otherwise the
        // room module.
        if (GameUtils.InTower)
        {
            Singleton<TowerSys>.Instance.Quit();
        }
        else
        {
            GameUtils.GetModule<RoomManager>().Quit();
        }
    }
}

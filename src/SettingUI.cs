/*
 * Runs the settings window. OnGetComp binds the widgets, and Init syncs them from state: battle
 * flag, music state, joystick mode, group-info visibility and the saved name. Init also loads the
 * word list that name changes are checked against. Handlers set and save the music volume, switch
 * the joystick mode, send redeem codes to the platform gateway and rename the player. Leaving
 * through OnClickBackBtn calls Times(0f), closes the window and then asks for confirmation, with a
 * tower flow that differs from the flow elsewhere.
 */
using DG.Tweening;
using UnityEngine;
using FairyGUI;
using UniRx;
using GuideSpace;
using BayatGames.SaveGamePro;

public class SettingUI : UIBase
{
    Controller m_joystickCtrl;
    Controller m_panelCtrl;
    GButton m_musicBtn;
    GButton m_audioBtn;
    GObject m_returnBtn;
    GObject m_continueBtn;
    GButton m_extraBtn;
    GComponent m_exchangePanel;
    GTextInput m_codeTxt;
    GObject m_finishBtn;
    GObject m_exCloseBtn;
    GObject m_QQgroup;
    GObject m_QQTitle;
    GObject m_Name;
    GObject m_modBtn;
    /// <summary>
    /// Words from the RankName table's "word" column, filled by NameInit and checked by ModName.
    /// </summary>
    string[] NameGroup;

    public override void OnGetComp()
    {
        base.OnGetComp();
        m_joystickCtrl = mainComp.GetController("joyStick");
        m_panelCtrl = mainComp.GetController("panel");
        m_musicBtn = mainComp.GetChild("musicBtn").asButton;
        m_audioBtn = mainComp.GetChild("audioBtn").asButton;
        m_returnBtn = mainComp.GetChild("returnBtn");
        m_continueBtn = mainComp.GetChild("continueBtn");
        m_extraBtn = mainComp.GetChild("extraBtn").asButton;
        m_exchangePanel = mainComp.GetChild("exchangePanel").asCom;
        m_codeTxt = m_exchangePanel.GetChild("codeTxt").asTextInput;
        m_finishBtn = m_exchangePanel.GetChild("finishBtn");
        m_exCloseBtn = m_exchangePanel.GetChild("closeBtn");
        m_QQgroup = m_exchangePanel.GetChild("QQgroup");
        m_QQTitle = m_exchangePanel.GetChild("Title");
        m_Name = mainComp.GetChild("name").asTextInput;
        m_modBtn = mainComp.GetChild("modbtn").asButton;
    }

    public override void Init()
    {
        base.Init();

        // The return button is usable only during battle.
        m_returnBtn.enabled = GameUtils.InBattle;
        m_musicBtn.selected = GameUtils.Getmusicstate() ? true : false;
        m_joystickCtrl.SetSelectedIndex(Joystick.isFlexible ? 1 : 0);
        // Any open item popups are closed when the settings open.
        Singleton<ItemUiPopmgr>.Instance.AllClose();
        m_QQgroup.visible= CustomVars.Instance.ISSHOW_QQGROUP.IsShowQQgroup;
        m_QQTitle.visible= CustomVars.Instance.ISSHOW_QQGROUP.IsShowQQgroup;
        m_Name.text = Singleton<SaveManager>.Instance.GetName();
        NameInit();
    }

    public void NameInit()
    {
        // The array is sized by the table's row count, and every row is read.
        NameGroup = new string[CSV.RankName.Instance().num()];
        for (int i = 0; i < CSV.RankName.Instance().num(); i++)
        {
            NameGroup[i] = CSV.RankName.Instance().get(i, "word");
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_joystickCtrl.onChanged.Add(OnJoyStickChange);
        m_panelCtrl.onChanged.Add(OnOpenExPanel);
        m_musicBtn.onClick.Add(OnClickMusicBtn);
        m_audioBtn.onClick.Add(OnClickAudioBtn);
        m_returnBtn.onClick.Add(OnClickBackBtn);
        m_continueBtn.onClick.Add(OnClickGoOnBtn);
        m_finishBtn.onClick.Add(OnAnalyzeCode);
        m_extraBtn.onClick.Add(Showfeedback);
        // Closing the exchange panel only switches the panel controller back to page 0, which
        // OnOpenExPanel ignores.
        m_exCloseBtn.onClick.Add(() => { m_panelCtrl.SetSelectedIndex(0); });
        m_modBtn.onClick.Add(ModName);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_joystickCtrl.onChanged.Clear();
        m_panelCtrl.onChanged.Clear();
        m_musicBtn.onClick.Clear();
        m_audioBtn.onClick.Clear();
        m_returnBtn.onClick.Clear();
        m_continueBtn.onClick.Clear();
        m_finishBtn.onClick.Clear();
        m_extraBtn.onClick.Clear();
        m_exCloseBtn.onClick.Clear();
        m_modBtn.onClick.Clear();
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.TopLayer;
    }

    void ModName()
    {
        // When StringTool.to_find_Key matches the text against NameGroup, the name is rejected
        // with a tip; otherwise it is saved and the battle UI name is refreshed.
        if (!StringTool.to_find_Key(m_Name.text, NameGroup))
        {
            Singleton<SaveManager>.Instance.SaveName(m_Name.text);
            GameUtils.Update();
            GameUtils.BattleUi.RefreName();
        }
        else
        {
            GameUtils.ShowTips("昵称暂不可用");
        }
    }

    void OnClickMusicBtn()
    {
        // Volume is either 1 or 0, and the button state is saved as a bool under "Audio_Volume".
        GameManager.Instance.audioInstance.volume = m_musicBtn.selected ? 1f : 0f;
        SaveGame.Save<bool>("Audio_Volume", m_musicBtn.selected);
        debug.log(m_musicBtn.selected ? 0 : 1);
    }

    void OnClickAudioBtn()
    {
        debug.log(m_audioBtn.selected ? 0 : 1);
    }

    void OnClickBackBtn()
    {
        // Times(0f) is called before the prompt, and every confirm or cancel branch below calls
        // Times(1f).
        GameUtils.Times(0f);
        base.Close(10f);

        if (GameUtils.InTower)
        {
            GameUtils.ShowConfirmBox(string.Format("[size=33]现在返回营地，将会进行死亡结算，确定吗？[/size]"), (bool succ) =>
            {
                if (succ)
                {
                    // On confirm inside the tower, the hero is made invincible and the elapsed
                    // tower time is stored. After 0.5 s, TowerLayerAward is loaded and its Lose is
                    // called.
                    GameUtils.Hero.isInvicible = true;
                    Singleton<TowerSys>.Instance.Time = TimeTool.GetSecondsDelta(TimeTool.CutTime(), Singleton<TowerSys>.Instance.m_beginTime);
                    Timer.Instance.Add(0.5f, 0, () =>
                    {
                        GameUtils.UiMgr.LoadUI<TowerLayerAward>((TowerLayerAward ui) =>
                        {
                            ui.Lose();
                        });
                    });
                    GameUtils.Times(1f);
                }
                else
                {
                    GameUtils.Times(1f);
                }
            }, "确定", "取消");
        }
        else
        {
            GameUtils.ShowConfirmBox("是否返回彩虹村？", (bool succ) =>
            {
                if (succ)
                {
                    GameUtils.Times(1f);
                    // The level failure is reported as the first map value, an underscore, and the
                    // second value plus one. Example: (2, 4) gives "2_5".
                    var mapdata = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
                    GameManager.Instance.platformGateway.SendEvent(
                    "LevelUse", "failed", mapdata.Item1 + "_" + (mapdata.Item2 + 1));
                    GameUtils.Hero.OutLevelEffectsFlow();
                }
                else
                {
                    GameUtils.Times(1f);
                }
            }, "确定", "取消");
        }
    }

    void OnClickGoOnBtn()
    {
        GameUtils.Times(1f);
        base.Close(10f);
    }

    void OnJoyStickChange()
    {
        // Controller page 1 means a flexible joystick, and any other page means a fixed one.
        Joystick.isFlexible = m_joystickCtrl.selectedIndex == 1;
    }

    void OnOpenExPanel()
    {
        // Page 0 is the closed state, so only opening the exchange panel clears the code field.
        if (m_panelCtrl.selectedIndex == 0)
        {
            return;
        }

        m_codeTxt.text = string.Empty;
    }

    void OnAnalyzeCode()
    {
        GameManager.Instance.platformGateway.OnRewardCode(m_codeTxt.text);
    }

    void Showfeedback()
    {
        // Opens the confirm box through its bool overload, then closes the settings window.
        GameUtils.ShowConfirmBox(false);
        base.Close(10f);
    }
}

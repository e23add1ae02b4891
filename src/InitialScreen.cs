/*
 * The entry screen with an enter button and an effect. The effect wrapper is created in OnGetComp,
 * played in Init and disposed in OnRemoved. Clicking enter opens the loading screen and closes
 * this one over one second. A 0.2 s timer then initialises the game manager's pools and, once that
 * completes, the room map.
 */
using UnityEngine;
using FairyGUI;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 初始界面
/// </summary>
public class InitialScreen : UIBase
{
    private GObject m_bgBtn;
    private FguiWrapper m_wrapper;

    public override void OnGetComp()
    {
        base.SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Custom, "FairyGUI/Bg/initBg2");
        base.OnGetComp();
        m_bgBtn = this.mainComp.GetChild("EnterBtn");
        m_wrapper = new FguiWrapper(mainComp.GetChild("effHolder").asGraph, "VFX_DengLu_XiaRi");
        
    }

    public override void RegisterAllMessages()
    {
        m_bgBtn.onClick.Add(() =>
        {
            GameUtils.UiMgr.LoadUI<LoadingScreen>();
            base.Close(1f);
            Timer.Instance.Add(0.2f, 0, () =>
            {
                MonoSingleton<GameManager>.Instance.InitPool(() =>
                {
                    GameUtils.GetModule<RoomManager>().InitMap();
                });
            });
        });
    }

    public override void UnregisterAllMessages()
    {
        m_bgBtn.onClick.Clear();
    }

    public override void Init()
    {
        base.Init();
        
        GameUtils.PlayUiEffect(ref m_wrapper);
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        m_wrapper.Dispose();
    }
}

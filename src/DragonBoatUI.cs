/*
 * Dragon boat sub-panel inside ActBaseUI. Init fetches a StrawPeople target through the global
 * "GetStraw" event. The go button closes the activity window and, outside battle, points the guide
 * at that target.
 */
using FairyGUI;
using UnityEngine;

public class DragonBoatUI : UIBase
{
    GObject m_goBtn;
    StrawPeople m_straw;

    public DragonBoatUI () : base ()
    {
    }

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0, UiBgType.Big, string.Empty);
        base.OnGetComp();
        m_goBtn = mainComp.GetChild("goBtn").asButton;
    }

    public override void Init()
    {
        base.Init();
        // Fetched again on every Init, so a reused panel picks up the current target.
        m_straw = vp_GlobalEventReturn<StrawPeople>.Send("GetStraw");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_goBtn.onClick.Add(Go);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_goBtn.onClick.Clear();
    }

    void Go()
    {
        GameUtils.UiMgr.CloseUI<ActBaseUI>(10);
        // Needs m_straw from Init, since its name is the guide target.
        if (!GameUtils.InBattle) GameUtils.UiMgr.GetUI<GuideUI>().Direction(m_straw.name, Vector3.zero, 1.4f, null);
    }
}

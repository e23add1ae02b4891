/*
 * Shows a loading screen with one of five backgrounds chosen at random, skipping the third when
 * the MorrowAwardSave data reports IsOver. OnGetComp picks the type and sets up the custom
 * background before base.OnGetComp runs. It then hides two buttons; their clicks open a confirm
 * box or the SRDebug panel. Init stops the GameManager's audio source and picks the controller
 * page from the type.
 */
using System;
using FairyGUI;
using UniRx;
using UnityEngine;
using Spine.Unity;
using Random = UnityEngine.Random;

public class LoadingScreen : UIBase
{
    public bool SpriteLoading => MorrowAwardSave.Loads().IsOver;

    private UniRx.CompositeDisposable m_dispose;

    private GButton m_btn;
    private GButton m_kzt;

    int type;
    
    
    public override void OnGetComp()
    {
        // Random.Range with ints excludes the upper bound, so type is 1 to 5; when SpriteLoading
        // is true a roll of 3 becomes 1. For example, type 4 loads loading4.
        type = Random.Range(1, 6);
        if (type == 3 && SpriteLoading)
            type = 1;
        bool bgFill = false;
        bool needScreenBlurBg = false;
        string bgName = $"FairyGUI/Bg/loading{type}";
        SetParameters(_isFullScreenUI: bgFill, _depthOfFieldUI: needScreenBlurBg,
            _bgType: UiBgType.Custom,
            _customBgUrl: bgName);
        base.OnGetComp();
        m_btn = mainComp.GetChild("btn").asButton;
        m_kzt = mainComp.GetChild("kzt").asButton;
        m_btn.visible = false;
        m_kzt.visible = false;
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_btn.onClick.Add(ShowCom);
        m_kzt.onClick.Add(Addd);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_btn.onClick.Clear();
        m_kzt.onClick.Clear();
    }

    public override void Init()
    {
        base.Init();
        MonoSingleton<GameManager>.Instance.GetComponent<AudioSource>().Stop();
        // Types 3 to 5 show page 1 with no transition; types 1 and 2 show page 0 and loop the
        // trans transition without end.
        if (type>=3)
        {
            mainComp.GetController("show").SetSelectedIndex(1);
        }
        else
        {
            mainComp.GetController("show").SetSelectedIndex(0);
            mainComp.GetTransition("trans").Play(-1, 0, null);
        }
       
    }

    public override void Uninit()
    {
        base.Uninit();
        if (m_dispose!=null)
            m_dispose.Dispose();
    }

    public void ShowCom()
    {
        GameUtils.ShowConfirmBox(true);
    }

    public void SetShow()
    {
    }

    public override UiLayerType GetUiLayer() {
        return UiLayerType.LoadingLayer;
    }

    public void Addd()
    {
        SRDebug.Instance.ShowDebugPanel(true);
    }
}

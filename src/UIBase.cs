/*
 * Base lifecycle for one FairyGUI panel. UIManager calls SetParameters, assigns mainComp, then
 * calls OnRegister, OnGetComp and Init, and the flags in parameters decide each later step. Init
 * toggles depth of field and the battle view, optionally plays an open tween, and only then runs
 * DoInit to hook the close button and the room-switch event. Close tweens out if asked, then
 * DoClose runs Uninit, hides the panel and disposes it either now or after a delay. Leaving the
 * stage triggers OnRemoved, which tears down the guide block and raises OnUIClosed so the manager
 * drops the panel.
 */
using System;
using FairyGUI;
using UniRx;
using UnityEngine;

public class UIBase
{
    public GComponent mainComp;
    public string uiName;

    protected UIBaseParameters parameters;
    protected UiBlock block;
    protected DestroyAsset destroyAsset;
    protected GObject closeBtn;

    /// <summary>
    /// One save key is shared by every panel, so the last LoadSubPanel call on any panel wins.
    /// Reads give -1 when nothing has been saved yet.
    /// </summary>
    public int uiSubPanel
    {
        get
        {
            string key = "SubPanel_index";
            bool find = BayatGames.SaveGamePro.SaveGame.Exists(key);
            return find ? BayatGames.SaveGamePro.SaveGame.Load<int>(key) : -1;
        }
        set { BayatGames.SaveGamePro.SaveGame.Save("SubPanel_index", value); }
    }

    public virtual void SetPackageItemExtension()
    {
    }

    /// <summary>
    /// Every flag is reset from the arguments. The manager calls this with no arguments just before
    /// creating mainComp, so these defaults apply unless a later step calls it again.
    /// </summary>
    public void SetParameters(bool _destroyPackage = true, bool _isFullScreenUI = true, bool _depthOfFieldUI = true, bool _switchRoomCloseUI = false, bool _showAnimUI = false,
        bool _closeAnimUI = false, bool _noCloseUI = false, float _guideNeedUI = 0.0f, UiBgType _bgType = UiBgType.Big, string _customBgUrl = "")
    {
        this.parameters = new UIBaseParameters();
        this.parameters.destroyPackage = _destroyPackage;
        this.parameters.isFullScreenUI = _isFullScreenUI;
        this.parameters.depthOfFieldUI = _depthOfFieldUI;
        this.parameters.switchRoomCloseUI = _switchRoomCloseUI;
        this.parameters.showAnimUI = _showAnimUI;
        this.parameters.closeAnimUI = _closeAnimUI;
        this.parameters.noCloseUI = _noCloseUI;
        this.parameters.guideNeedUI = _guideNeedUI;
        this.parameters.bgType = _bgType;
        this.parameters.customBgUrl = _customBgUrl;
    }

    public void OnRegister()
    {
        // OnRemoved is what unregisters the guide listener and tells the manager to drop this
        // panel, so this hook must be in place before the panel can leave the stage.
        mainComp.onRemovedFromStage.Add(OnRemoved);
    }

    public virtual void OnGetComp()
    {
        closeBtn = mainComp.GetChild("closeBtn");

        GObject bg = mainComp.GetChild("bgLoader");
        if (bg != null)
        {
            bg.asLoader.url = GetBgTexUrl();
        }

        // A positive guideNeedUI turns on input blocking during guide steps and is the block
        // length in seconds, since the countdown subtracts Time.deltaTime.
        if (parameters.guideNeedUI > 0)
        {
            vp_GlobalEvent<int, int, int>.Register("GuideSteps", DoBlock);
            block = new UiBlock(mainComp.GetController("blockCtrl"), parameters.guideNeedUI);
            // block is a struct field, so this callback and DoBlock change it in place through
            // this instance, and copying it to a local would freeze the countdown. The
            // subscription lives in block.dispose, which OnRemoved disposes.
            Observable.EveryUpdate().Subscribe(_ =>
            {
                if (block.blocking)
                {
                    block.timer -= Time.deltaTime;
                    if (block.timer <= 0 && block.blockCtrl != null)
                    {
                        block.blocking = false;
                        block.blockCtrl.SetSelectedIndex(0);
                    }
                }
            }).AddTo(block.dispose);
        }

        vp_GlobalEvent<UIBase, string>.Send("UiBigUp", this, this.uiName);
    }

    public virtual void Init()
    {
        if (parameters.depthOfFieldUI)
        {
            EffectsMgr.ins.SwitchDepthOfField(true);
        }

        if (parameters.isFullScreenUI)
        {
            GameUtils.BattleUi.SwitchBattleView(false);
        }

        if (!parameters.noCloseUI)
        {
            // DoClose later uses this component to delay disposal. StopDestroy also runs when the
            // manager re-shows a hidden panel and calls Init again.
            destroyAsset = mainComp.displayObject.gameObject.GetSafeComponent<DestroyAsset>();
            destroyAsset.StopDestroy();
        }

        if (parameters.showAnimUI)
        {
            // The open tween scales from 0.1 to 1.2 over 0.2 s, then to 1 over 0.08 s. DoInit, and
            // with it the close button, is wired only after both tweens finish.
            mainComp.SetScale(0.1f, 0.1f);
            mainComp.SetPivot(0.5f, 0.5f);
            mainComp.TweenScale(new Vector2(1.2f, 1.2f), 0.2f).OnComplete(() => { mainComp.TweenScale(new Vector2(1f, 1f), 0.08f).OnComplete(DoInit); });
        }
        else
        {
            DoInit();
        }
    }

    protected virtual void DoInit()
    {
        RegisterAllMessages();
    }

    public virtual void Uninit()
    {
        if (parameters.depthOfFieldUI)
        {
            EffectsMgr.ins.SwitchDepthOfField(false);
        }

        if (parameters.isFullScreenUI)
        {
            GameUtils.BattleUi.SwitchBattleView(true);
        }

        UnregisterAllMessages();

        if (mainComp != null)
        {
            vp_GlobalEvent<UIBase, string>.Send("UiClose", this, this.uiName);
        }
    }

    public virtual void RegisterAllMessages()
    {
        if (closeBtn != null)
        {
            // Close(10) uses the default delay, so disposal is deferred through DestroyAsset
            // rather than done at once.
            closeBtn.onClick.Add(() => { Close(10); });
        }

        if (parameters.switchRoomCloseUI)
        {
            vp_GlobalEvent.Register("SwitchRoom", ForceClose);
        }
    }

    public virtual void UnregisterAllMessages()
    {
        if (closeBtn != null)
        {
            closeBtn.onClick.Clear();
        }

        if (parameters.switchRoomCloseUI)
        {
            vp_GlobalEvent.Unregister("SwitchRoom", ForceClose);
        }
    }

    public virtual void LoadSubPanel(int _index)
    {
        // The index is saved first and then read back for UiUp, so the event carries the persisted
        // value.
        uiSubPanel = _index;
        vp_GlobalEvent<UIBase, string, int>.Send("UiUp", this, this.uiName, this.uiSubPanel);
    }

    public virtual UiLayerType GetUiLayer()
    {
        return UiLayerType.NormalLayer;
    }

    public virtual void Close(float time = 10)
    {
        if (parameters.closeAnimUI)
        {
            mainComp.TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(() => { DoClose(time); });
        }
        else
        {
            DoClose(time);
        }
    }

    public virtual void ForceClose()
    {
        Close(0);
    }

    protected virtual void DoClose(float time)
    {
        // Outside play mode nothing is torn down.
        if (Application.isPlaying)
        {
            Uninit();
            mainComp.visible = false;

            if (!parameters.noCloseUI)
            {
                // ForceClose passes 0 and disposes at once, while the close button passes 10 and
                // hands the callback to DestroyAsset. With noCloseUI set, Init never fetched
                // destroyAsset, so disposal is always immediate.
                if (time <= 0)
                {
                    DoDispose();
                }
                else
                {
                    destroyAsset.Destroy(time, () => { DoDispose(); }, DestroyAsset.DestroyType.UiDispose);
                }
            }
            else
            {
                DoDispose();
            }
        }
    }

    public virtual void OnRemoved()
    {
        if (!Application.isPlaying)
            return;

        // This uses the same test as OnGetComp, so the listener and the block exist exactly when
        // this branch runs.
        if (parameters.guideNeedUI > 0)
        {
            vp_GlobalEvent<int, int, int>.Unregister("GuideSteps", DoBlock);
            block.DoDispose();
        }

        // UIManager subscribes here to remove the panel from its list, so a panel hidden by
        // DoClose stays findable until mainComp actually leaves the stage.
        OnUIClosed(this);
    }

    public virtual void DoDispose()
    {
        if (parameters.destroyPackage)
        {
            // The name is read before disposing. The package shares its name with uiName, which
            // the manager sets to the panel's type name.
            string name = this.uiName;
            this.mainComp.Dispose();

            GameUtils.RemovePackage(name);
        }
        else
        {
            this.mainComp.Dispose();
        }
    }

    /// <summary>
    /// Starts as a no-op so invoking it needs no null check. The manager adds its handler with +=.
    /// </summary>
    public System.Action<UIBase> OnUIClosed = _ => { };

    /// <summary>
    /// Any bgType outside the four cases falls back to the big background.
    /// </summary>
    private string GetBgTexUrl()
    {
        switch (parameters.bgType)
        {
            case UiBgType.Big:
                return "FairyGUI/Bg/generalBg_big";
            case UiBgType.Small:
                return "FairyGUI/Bg/generalBg_small";
            case UiBgType.Act:
                return "FairyGUI/Bg/generalBg_act";
            case UiBgType.Custom:
                return parameters.customBgUrl;
        }

        return "FairyGUI/Bg/generalBg_big";
    }

    protected virtual void DoBlock(int a, int b, int c)
    {
        // Without a blockCtrl the flag is never set, so the update loop has nothing to count down.
        if (!block.blocking && block.blockCtrl != null)
        {
            block.blocking = true;
            block.blockCtrl.SetSelectedIndex(1);
        }

        // Each guide step restarts the timer. With guideNeedUI 2 and steps at 0 s and 1.5 s,
        // blocking ends at 3.5 s.
        block.timer = block.blockDuration;
    }

    protected struct UiBlock
    {
        public Controller blockCtrl;
        public float blockDuration;
        public bool blocking;
        public float timer;
        public CompositeDisposable dispose;

        public UiBlock(Controller _blockCtrl, float _duration)
        {
            this.blockCtrl = _blockCtrl;
            this.blockDuration = _duration;
            this.blocking = false;
            this.timer = 0.0f;
            this.dispose = new CompositeDisposable();
        }

        public void DoDispose()
        {
            if (dispose != null)
            {
                dispose.Dispose();
            }
        }
    }

    protected struct UIBaseParameters
    {
        public bool destroyPackage; //General
        public bool isFullScreenUI;
        public bool depthOfFieldUI;
        public bool switchRoomCloseUI;
        public bool showAnimUI; //Anim
        public bool closeAnimUI;
        public bool noCloseUI;
        public float guideNeedUI;
        public UiBgType bgType;
        public string customBgUrl;
    }
}

/*
 * Game module that owns the FairyGUI layer roots and the list of open top-level panels.
 * OnModuleInit adds one full-size root under GRoot for each UiLayerType name, and each panel is
 * placed in the root at the index of its GetUiLayer value. Both Instantiate methods use the
 * panel's type name as the package name. They either reuse a listed panel of that name, re-running
 * Init if it was hidden, or create mainComp from the package's Main item and drive the UIBase
 * setup calls. Only panels loaded without a parent are listed, and they leave the list through
 * their OnUIClosed event.
 */
using System;
using System.Collections.Generic;
using FairyGUI;

public class UIManager : IGameModule
{
    protected List<UIBase> uiList = new List<UIBase>();

    public void OnModuleInit()
    {
        GameUtils.AddPackage("Common");
        GameUtils.AddPackage("ItemIcon");

        // Enum.GetNames returns names in value order. GetChildAt((int)layer) later relies on the
        // values being 0..n-1 and on these roots being GRoot's first children.
        string[] layerNames = Enum.GetNames(typeof(UiLayerType));
        for (int i = 0; i < layerNames.Length; i++)
        {
            GComponent childUi = UIPackage.CreateObject("Common", "Main").asCom;
            childUi.fairyBatching = true;
            childUi.SetSize(GRoot.inst.width, GRoot.inst.height);
            childUi.AddRelation(GRoot.inst, RelationType.Size);
            childUi.gameObjectName = layerNames[i];
            GRoot.inst.AddChild(childUi);
        }

        UIConfig.defaultFont = "MainFont";
    }

    public void OnModuleResetData()
    {
    }

    public void OnModulePrepared()
    {
    }

    public void OnModuleInitComplete()
    {
    }

    public void OnModuleUpdate()
    {
    }

    public void OnModuleQuit()
    {
        ClearAllInterfaces();
    }

    public T LoadUI<T>(GComponent _parent = null) where T : UIBase, new()
    {
        // Returns the listed instance when one exists, so repeated calls do not create a second
        // copy of a top-level panel.
        return Instantiate<T>(_parent) as T;
    }

    public UIBase LoadUI(UIBase _base, GComponent _parent = null)
    {
        // If a panel of _base's type is already listed, that one is returned and _base is left
        // unused.
        return Instantiate(_base, _parent);
    }

    public void LoadUI<T>(Action<T> _OnLoad, GComponent _parent = null) where T : UIBase, new()
    {
        var ui = Instantiate<T>(_parent);

        // The callback runs synchronously with the same instance LoadUI<T>() would return.
        _OnLoad(ui as T);
    }

    public void LoadUI(UIBase _base, Action<UIBase> _OnLoad, GComponent _parent = null)
    {
        var ui = Instantiate(_base, _parent);

        _OnLoad(ui);
    }

    /// <summary>
    /// Only finds listed panels whose type is exactly T.
    /// </summary>
    public void CloseUI<T>(float _time = 10) where T : UIBase
    {
        var ui = GetUI<T>() as UIBase;
        if (ui != null)
        {
            ui.Close(_time);
        }
    }

    public UIBase GetUI(string _name)
    {
        // Names are Type.ToString() values, that is, full type names including any namespace.
        var ui = uiList.Find(p => p.uiName == _name);

        if (ui != null)
        {
            return ui;
        }

        return null;
    }

    public T GetUI<T>() where T : UIBase
    {
        // Exact type match, so a subclass of T is not returned.
        var ui = uiList.Find(p => p.GetType() == typeof(T));

        if (ui != null)
        {
            return ui as T;
        }

        return default(T);
    }

    public void GetUI<T>(Action<T> OnGetAction) where T : UIBase
    {
        var ui = uiList.Find(p => p.GetType() == typeof(T));

        if (ui != null)
        {
            OnGetAction(ui as T);
        }
    }

    public void AddToList(UIBase _ui)
    {
        if (uiList.Count > 0)
        {
        }

        uiList.Add(_ui);
    }

    public void RemoveFromList(UIBase _ui)
    {
        // A panel that is not in the list is ignored.
        if (!uiList.Remove(_ui))
            return;
    }

    private void DestroyList(List<UIBase> _list)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i] != null)
            {
                // DoDispose is called directly, so Close and Uninit do not run for these panels.
                _list[i].DoDispose();
            }
        }

        _list.Clear();
    }

    private UIBase Instantiate<T>(GComponent _parent = null) where T : UIBase, new()
    {
        string name = typeof(T).ToString();

        if (!string.IsNullOrEmpty(name))
        {
            var uiBase = GetUI(name);
            if (uiBase != null)
            {
                // A panel closed with a delay is hidden but stays listed until it leaves the
                // stage. Loading it again in that window shows it and re-runs Init, but not
                // OnGetComp.
                if (!uiBase.mainComp.visible)
                {
                    uiBase.mainComp.visible = true;
                    uiBase.Init();
                }

                return uiBase;
            }

            // The package and its Main item are both looked up by the type name.
            GameUtils.AddPackage(name);

            uiBase = new T();
            uiBase.SetPackageItemExtension();
            uiBase.SetParameters();

            uiBase.mainComp = UIPackage.CreateObject(name, "Main").asCom;
            uiBase.mainComp.SetSize(GRoot.inst.width, GRoot.inst.height);
            uiBase.mainComp.AddRelation(GRoot.inst, RelationType.Size);
            uiBase.mainComp.gameObjectName = name; //特别方便Runtime下查找运行时的组件
            uiBase.uiName = name;

            // Parented panels are neither listed nor given the close handler. Each such load
            // creates a new instance unless a top-level panel of the same type is already listed.
            if (_parent == null)
            {
                var layer = GRoot.inst.GetChildAt((int) uiBase.GetUiLayer());
                layer.asCom.AddChild(uiBase.mainComp);

                uiBase.OnUIClosed += OnUIClosed;
                AddUIToList(uiBase);
            }
            else
            {
                _parent.AddChild(uiBase.mainComp);
            }

            // Order matters: OnRegister needs mainComp, OnGetComp reads parameters and children,
            // and Init uses both.
            uiBase.OnRegister();
            uiBase.OnGetComp();
            uiBase.Init();

            return uiBase;
        }

        return null;
    }

    private UIBase Instantiate(UIBase _base, GComponent _parent = null)
    {
        Type uiType = _base.GetType();
        string name = uiType.ToString();

        if (!string.IsNullOrEmpty(name))
        {
            var uiBase = GetUI(name);
            if (uiBase != null)
            {
                if (!uiBase.mainComp.visible)
                {
                    uiBase.mainComp.visible = true;
                    uiBase.Init();
                }

                return uiBase;
            }

            GameUtils.AddPackage(name);

            // Unlike the generic path, the caller's own instance is set up and kept.
            uiBase = _base;
            uiBase.SetPackageItemExtension();
            uiBase.SetParameters();

            uiBase.mainComp = UIPackage.CreateObject(name, "Main").asCom;
            uiBase.mainComp.SetSize(GRoot.inst.width, GRoot.inst.height);
            uiBase.mainComp.AddRelation(GRoot.inst, RelationType.Size);
            uiBase.mainComp.gameObjectName = name; //特别方便Runtime下查找运行时的组件
            uiBase.uiName = name;

            if (_parent == null)
            {
                var layer = GRoot.inst.GetChildAt((int) uiBase.GetUiLayer());
                layer.asCom.AddChild(uiBase.mainComp);

                uiBase.OnUIClosed += OnUIClosed;
                AddUIToList(uiBase);
            }
            else
            {
                _parent.AddChild(uiBase.mainComp);
            }

            uiBase.OnRegister();
            uiBase.OnGetComp();
            uiBase.Init();

            return uiBase;
        }

        return null;
    }

    //跳转 mainUI
    public void LoadSubPanel(UiType _uiType, int _index = 0)
    {
        // Enum values without a case do nothing. Each case opens or reuses the panel, then
        // LoadSubPanel saves the index and sends UiUp.
        switch (_uiType)
        {
            case UiType.WeaponUI:
                this.LoadUI<WeaponUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.TalentUI:
                this.LoadUI<TalentUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.PlayerUI:
                this.LoadUI<PlayerUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.SignInUI:
                this.LoadUI<SignInUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.TaskUI:
                this.LoadUI<TaskUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.MerchantUI:
                var module = GameUtils.GetModule<MerchantManager>();
                // The merchant panel opens only while the interval is positive; otherwise the
                // request is dropped.
                if (module.GetTimeInterval() > 0)
                {
                    this.LoadUI<MerchantUI>(ui => { ui.LoadSubPanel(_index); });
                }

                break;
            case UiType.MailUI:
                this.LoadUI<MailUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.StatueUI:
                this.LoadUI<StatueUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.SpriteUI:
                this.LoadUI<SpriteUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.SelectSprite:
                this.LoadUI<SelectSprite>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.EquipGambleUI:
                this.LoadUI<EquipGambleUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.ShopUI:
                this.LoadUI<ShopUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.StrengthenUI:
                this.LoadUI<StrengthenUI>(ui => { ui.LoadSubPanel(_index); });
                break;
            case UiType.ShockUI:
                this.LoadUI<ShockUI>(ui => { ui.LoadSubPanel(_index); });
                break;
        }
    }

    private void OnUIClosed(UIBase _ui)
    {
        RemoveFromList(_ui);
    }

    private void AddUIToList(UIBase _ui)
    {
        AddToList(_ui);
    }

    public void ClearAllInterfaces()
    {
        DestroyList(uiList);
    }

    public bool IsUIShow(string _uiName)
    {
        // A null name returns false.
        if (_uiName != null)
        {
            var ui = GetUI(_uiName);
            // Hidden panels that are waiting for delayed disposal count as not shown.
            if (ui != null && ui.mainComp.visible)
                return true;
        }

        return false;
    }

    public void OnApplicationPause(bool isfocus)
    {
    }

    public void OnApplicationFocus(bool isfocus)
    {
    }
}

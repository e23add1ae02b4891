/*
 * Drives the player screen: it builds a cloned Spine hero model, a four-row attribute list, one
 * button per body armor slot, three sub-panels switched by the typeCtrl controller, and a skin
 * list and skin-effect animation. OnGetComp must run first, since it looks up every child
 * component that Init, LoadSubPanel and the refresh methods later use. LoadSubPanel picks the
 * attribute strategy and tab, then RefreshData fills the attributes, all armor slots and the
 * selected panel. After that, an "EquipRefreshed" event or a tab change redraws only what changed.
 * OnRemoved and Close tear down the model, wrapper and skin effects.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using Spine.Unity;
using UnityEngine;
using UniRx;
using DG.Tweening;

public class PlayerUI : UIBase
{
    /// <summary>
    /// Values line up with the m_panels indexes and the typeCtrl page indexes that DoRefresh uses.
    /// </summary>
    private enum ShowType
    {
        Attr = 0,
        Bag = 1,
        Skin = 2,
    }

    GList m_baseAttrList;
    PlayerAttrStrategy m_playeAttrStrategy;
    private GObject m_plyerm;
    private GObject m_lv;
    private GameObject model;
    private Animator modelAnimator;
    private GoWrapper wrapper;

    private Controller m_typeCtrl;

    private Controller m_skinCtrl;
    private GObject m_skinBtn;
    private GList m_skinList;

    private List<string> m_ownedSkins;

    /// <summary>
    /// Filled in OnGetComp in ShowType order: 0 attributes, 1 bag, 2 skins.
    /// </summary>
    UISubPanel[] m_panels;

    /// <summary>
    /// Holds one button per entry of PlayerEquipMgr.BodyArmors; slot numbers start at 1, so slot n
    /// is stored at n - 1.
    /// </summary>
    GComponent[] m_armorSlots;

    private GList m_btnList;
    private GButton m_btnSkin;
    private FguiWrapper m_skineff;
    private FguiWrapper m_btnSkinEff;
    private GLoader m_skinima;
    private SkeletonAnimation m_Ani;

    public override void SetPackageItemExtension()
    {
        GameUtils.SetPackageItemExtension<PlayerUI, PlayerAttrPanel>(this);
        GameUtils.SetPackageItemExtension<PlayerUI, BagPanel>(this);
        GameUtils.SetPackageItemExtension<PlayerUI, ArmorBagSlot>(this);
        GameUtils.SetPackageItemExtension<PlayerUI, SkinPanel>(this);
    }
    public override void OnGetComp()
    {
        var hasAni = EffectsMgr.ins.ShowAnimUI;
        // Parameters are set before base.OnGetComp, so the base setup sees whether the UI
        // animation is enabled.
        SetParameters(true, true, true, false, _showAnimUI:hasAni);
        base.OnGetComp();
        m_typeCtrl = mainComp.GetController("typeCtrl");

        m_panels = new UISubPanel[3];
        m_panels[0] = (PlayerAttrPanel)mainComp.GetChild("playerAttrPanel");
        m_panels[1] = (BagPanel)mainComp.GetChild("bagPanel");
        m_panels[2] = (SkinPanel)mainComp.GetChild("SkinPanel");

        m_baseAttrList = mainComp.GetChild("baseAttrList").asList;
        m_plyerm		 = mainComp.GetChild("player");
        m_lv = mainComp.GetChild("lv");

        m_typeCtrl = mainComp.GetController("typeCtrl");

        // Children named armor1, armor2, … are expected, one per body armor; with 8 armors, armor1
        // to armor8 fill indexes 0 to 7.
        m_armorSlots = new GComponent[Singleton<PlayerEquipMgr>.Instance.BodyArmors.Count];
        for (int i = 1; i <= m_armorSlots.Length; i++) {
            m_armorSlots[i - 1] = mainComp.GetChild($"armor{i}").asCom;
        }

        // The hero's Spine object is cloned rather than reparented, so the in-game hero is left
        // alone; OnRemoved destroys this clone.
        model = GameObject.Instantiate(GameUtils.HeroObj.transform.Find("Spine GameObject (houzi)").gameObject);
        m_Ani = model.GetComponent<SkeletonAnimation>();
        model.GetComponent<MeshRenderer>().sortingLayerName = "Default";
        // Children 6 and 7 of the clone are hidden for the UI copy.
        model.transform.GetChild(6).gameObject.SetActive(false);
        model.transform.GetChild(7).gameObject.SetActive(false);
        wrapper = new GoWrapper(model);
        model.transform.position = new Vector3(20, -112, 0);
        model.transform.localScale = new Vector3(130, 150,0);
        // The clone is placed and scaled in the graph's local space, then shown through the
        // GoWrapper.
        m_plyerm.asGraph.SetNativeObject(wrapper);

        m_btnList = mainComp.GetChild("btnList").asList;
        m_btnSkin = mainComp.GetChild("skinBtn").asButton;
        m_skineff = new FguiWrapper(mainComp.GetChild("skineff").asGraph, "VFX_PiFu_HuoQu");
        m_btnSkinEff = new FguiWrapper(mainComp.GetChild("btnEff").asGraph, "VFX_PiFu_AnNiu");
        m_skinima = mainComp.GetChild("skinima").asLoader;
    }
    public override void Init()
    {
        base.Init();
        OnAin();
        GameUtils.PlayUiEffect(ref m_btnSkinEff);
    }

    /// <summary>
    /// Only acts when modelAnimator is set; both sword types use "stand", and other weapon types
    /// leave the current state playing.
    /// </summary>
    public void Ain()
    {
        if (modelAnimator)
        {
            var wpType = (WeaponType)Singleton<PlayerEquipMgr>.Instance.CurWpn.Type;
            debug.log(wpType);
            switch (wpType)
            {
                case WeaponType.OneHandSword:
                    modelAnimator.Play("stand");
                    break;
                case WeaponType.TwoHandSword:
                    modelAnimator.Play("stand");
                    break;
                case WeaponType.Dagger:
                    modelAnimator.Play("stand@dagger");
                    break;
                case WeaponType.Hammer:
                    modelAnimator.Play("stand@hammer");
                    break;
                case WeaponType.Bow:
                    modelAnimator.Play("stand@bow");
                    break;
            }
        }
    }
    /// <summary>
    /// Spine version of Ain, used by Init; weapon types without a case, such as TwoHandSword or
    /// Hammer, keep the clone's current animation.
    /// </summary>
    public void OnAin()
    {
        if (m_Ani)
        {
            var wpType = (WeaponType)Singleton<PlayerEquipMgr>.Instance.CurWpn.Type;
            debug.log(wpType);
            switch (wpType)
            {
                case WeaponType.OneHandSword:
                    m_Ani.AnimationName = "stand";
                    break;
                case WeaponType.Dagger:
                    m_Ani.AnimationName = "stand@dagger";
                    break;
                case WeaponType.Bow:
                    m_Ani.AnimationName = "stand@bow";
                    break;
            }
        }
    }

    public override void LoadSubPanel(int _index)
    {
        base.LoadSubPanel(_index);

        // The strategy must be fetched before RefreshData, because UpBaseData reads it.
        m_playeAttrStrategy = GameUtils.GetModule<PlayerManager>().m_Strategy;

        m_typeCtrl.SetSelectedIndex(_index);
        RefreshData();

        // Inside the tower, the second button in btnList and the skin button with its effect are
        // hidden.
        if (GameUtils.InTower)
        {
            m_btnList.GetChildAt(1).visible = false;
            m_btnSkin.visible = false;
            m_btnSkinEff.Wrapper.visible = false;
        }
    }

    /// <summary>
    /// Effect names that the parameterless SkinEffPlay consumes from the front, so the list is
    /// empty after one full run.
    /// </summary>
    public List<string> effName = new List<string>()
    {
        "52101001", "52102001", "52103001"
    };

    public override void OnRemoved()
    {
        base.OnRemoved();
        GameObject.DestroyImmediate(model);
        wrapper.Dispose();
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        // A tab change redraws the newly selected panel; an "EquipRefreshed" event carries the
        // slot number to redraw.
        m_typeCtrl.onChanged.Add(OnPanelRefresh);
        vp_GlobalEvent<int>.Register("EquipRefreshed", RefreshArmor);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        // Clear drops every onChanged handler on the controller, not only OnPanelRefresh.
        m_typeCtrl.onChanged.Clear();
        vp_GlobalEvent<int>.Unregister("EquipRefreshed", RefreshArmor);
    }

    void RefreshData()
    {
        UpBaseData();
        RefreshArmorSlots();
        OnPanelRefresh();
    }

    /// <summary>
    /// Called with one slot number, so only that button is redrawn, while the attributes and
    /// current panel are refreshed in full.
    /// </summary>
    void RefreshArmor(int _slot)
    {
        UpBaseData();
        RefreshArmorSlot(_slot);
        OnPanelRefresh();
    }

    void OnPanelRefresh()
    {
        DoRefresh(m_typeCtrl.selectedIndex);
    }

    /// <summary>
    /// The first visit to a panel calls Init, and later visits call Reset, both with null.
    /// </summary>
    private void DoRefresh(int _type)
    {
        if (!m_panels[_type].Initialized)
        {
            m_panels[_type].Init(null);
        }
        else
        {
            m_panels[_type].Reset(null);
        }
    }

    void UpBaseData()
    {
        Attr attr = m_playeAttrStrategy.GetCurAttr();

        // Row index is cast straight to AttrType, so the four rows show AttrType values 0 to 3 as
        // "name:value" with the name coloured; c1 gets the same index to style each row.
        m_baseAttrList.itemRenderer = (int index, GObject item) =>
        {
            AttrType type = (AttrType)index;
            item.asLabel.title = string.Format("{0}:{1}", GameUtils.uiToColor(attr.GetName(type), "#dabe7e"), attr.GetValueName(type));
            item.asCom.GetController("c1").SetSelectedIndex(index);
        };
        m_baseAttrList.numItems = 4;

        // The level comes from GameUtils.Hero's strategy, not from m_playeAttrStrategy.
        m_lv.text = string.Format("LV.{0}", GameUtils.Hero.m_PlayeAttrStrategy.Attr.m_Level);
    }

    void RefreshArmorSlots()
    {
        for (int i = 1; i <= m_armorSlots.Length; i++)
        {
            RefreshArmorSlot(i);
        }
    }

    void RefreshArmorSlot(int _slot)
    {
        GButton slot = m_armorSlots[_slot - 1].asButton;
        Controller ctrl = slot.GetController("show");
        // The UI array is indexed by slot - 1, while BodyArmors is looked up with the slot number
        // itself.
        EquipSlot slotData = Singleton<PlayerEquipMgr>.Instance.BodyArmors[_slot];
        if (slotData.Data != null)
        {
            slot.icon = IconManager.GetUrlByFairyAtals("EquipUiIcon", slotData.Data.Icon + "_UI");
            slot.title = string.Format("{0}级", slotData.Data.Level);
            slot.GetChild("bg").asLoader.url = IconManager.GetEquipQualityBg(slotData.Data.Quality);
            slot.GetChild("qua").asLoader.url = IconManager.GetQualityFrame(slotData.Data.Quality);
            slot.GetChild("tag").asLoader.url = IconManager.GetQualityTag(slotData.Data.QualityTag());
            slot.GetController("lockCtrl").SetSelectedIndex(slotData.Data.IsLock ? 1 : 0);
            // Set replaces the previous click handler; the closure keeps this slotData, so the
            // EquipPanel opens on the slot as it was when drawn.
            slot.onClick.Set(() =>
            {
                GameUtils.UiMgr.LoadUI<EquipPanel>((ui) =>
                {
                    ui.Show(slotData);
                }, null);
            });
            ctrl.SetSelectedIndex(0);
        }
        else
        {
            slot.onClick.Clear();
            // Empty slots show a placeholder per slot number: slot 3 uses "empty_3", while slot 8
            // reuses "empty_7".
            slot.icon = IconManager.GetUrlByFairyAtals(uiName, $"empty_{(_slot == 8 ? 7 : _slot)}");
            slot.GetChild("tag").asLoader.url = string.Empty;
            slot.GetController("lockCtrl").SetSelectedIndex(0);
            ctrl.SetSelectedIndex(1);
        }
    }
    /// <summary>
    /// Toggles the skin page: opening it reloads owned skins and re-renders the list; closing only
    /// switches the controller back to 0.
    /// </summary>
    void SwitchSkin()
    {
        if (m_skinCtrl.selectedIndex == 0)
        {
            m_skinCtrl.SetSelectedIndex(1);
            m_ownedSkins = Singleton<SaveManager>.Instance.GetOwnedSkins();
            m_skinList.itemRenderer = RenderSkinItems;
            m_skinList.numItems = m_ownedSkins.Count;
        }
        else
        {
            m_skinCtrl.SetSelectedIndex(0);
        }
    }
    void RenderSkinItems(int index, GObject obj)
    {
        GComponent item = obj.asCom;
        var data = CSV.Skin.getline(m_ownedSkins[index]);
        var tt = Singleton<SaveManager>.Instance.GetSkinTime(m_ownedSkins[index]);
        item.GetChild("icon").asLoader.url = IconManager.GetUrlByFairyAtals(data.atlas, data.icon);
        item.GetChild("name").text = data.Name;
        // Durations above 999 show the permanent label; for example 5 shows "5天".
        item.GetChild("time").text = $"剩余时间 {(tt > 999 ? "永久" : tt + "天")}";
        var ctype = item.GetController("btnCtrl");
        // btnCtrl is 1 when this skin is the one set for its weapon type, else 0.
        ctype.SetSelectedIndex(Singleton<PlayerEquipMgr>.Instance.IsWpnTypeSkin((int)data.WpnType, data.ID) ? 1 : 0);
        // Set replaces any earlier handler, so a list item that is rendered again runs the equip
        // action once per click.
        item.GetChild("btn").onClick.Set(() =>
        {
            // The equip runs one frame after the click; the controller then flips between 0 and 1,
            // as (1 + 1) % 2 = 0.
            Observable.NextFrame().Subscribe(_ =>
            {
                Singleton<PlayerEquipMgr>.Instance.SetWpnTypeSkin((int)data.WpnType, data.ID);
                ctype.SetSelectedIndex((ctype.selectedIndex + 1) % 2);
            });
        });
    }
    public override void Close(float time = 1)
    {
        base.Close(time);
        // When the saved current skin is 0, the current weapon's skin is restored and the skin
        // manager data reset on close.
        if (SkinSave.Loads().curskin == 0)
        {
            Singleton<PlayerEquipMgr>.Instance.RestoreSkin(Singleton<PlayerEquipMgr>.Instance.CurWpn.WpnId.toInt());
            Singleton<SkinManeger>.Instance.ResetData();
        }
        GameUtils.DestroyUiEffect(ref m_skineff,false);
    }

    public void SkinEffPlay(string str)
    {
        GameUtils.PlayUiEffect(ref m_skineff);
        // Scale is reset to 1 first, because the previous call left the icon tweened down to zero.
        m_skinima.scale = new Vector2(1,1);
        m_skinima.url = IconManager.GetUrlByFairyAtals("SkinIcon", str);
        Timer.Instance.Add(0.5f, 0, () =>
        {
            // FairyGUI's TweenScale shrinks the icon to zero over 2 seconds.
            m_skinima.TweenScale(new Vector2(0, 0), 2);
        });
    }

    private float time;

    /// <summary>
    /// Every LateUpdate adds the frame time; each time 2 seconds pass, the next effName entry is
    /// shown and removed. With three names, they play at about 2, 4 and 6 seconds, and the
    /// subscription disposes itself at about 8.
    /// </summary>
    public void SkinEffPlay()
    {
        time = 0f;
        var d = new CompositeDisposable();
        Observable.EveryLateUpdate().Subscribe(_ =>
        {
            time += Time.deltaTime;
            if (time >= 2)
            {
                if (effName.Count > 0)
                {
                    SkinEffPlay(effName[0]);
                    effName.RemoveAt(0);
                    time = 0;
                }
                else
                {
                    // Disposing the composite ends the EveryLateUpdate subscription that was added
                    // to it.
                    d.Dispose();
                }
            }
        }).AddTo(d);
    }
}

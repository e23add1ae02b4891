/*
 * Shows the end-of-layer result. On success it lists the dropped rewards, grants each one to the
 * inventory as its row renders and plays a staggered effect per row. On failure Lose sets the
 * title and times and plays a death animation on a character model shown inside a graph. Init
 * makes the hero invincible. Each of the return, next and repeat buttons calls GameUtils.Times(1),
 * clears invincibility, starts the matching hero or tower flow and closes the panel with 60. Total
 * and room times get an "00:" prefix when the formatted text has five characters or fewer.
 */
using System;
using System.Collections.Generic;
using CSV;
using DG.Tweening;
using FairyGUI;
using UnityEngine;

public class TowerLayerAward : UIBase
{
    private GObject m_reBtn;
    private GObject m_nexBtn;
    private GObject m_repeatBtn;
    private GList m_list;
    private GObject m_layer;
    private GObject m_time;
    private GObject m_dtime;

    private Controller titleCtrl;

    private GGraph m_plyerm;

    private GoWrapper wrapper;
    private GameObject model;

    private Animator modelAnimator;
    
    private List<ItemInfo> m_rewards = new List<ItemInfo>();

    public override void OnGetComp()
    {
        base.OnGetComp();
        closeBtn.visible = false;
        m_reBtn = mainComp.GetChild("reBtn").asButton;
        m_nexBtn = mainComp.GetChild("nexBtn").asButton;
        m_repeatBtn = mainComp.GetChild("repeatBtn").asButton;
        m_list = mainComp.GetChild("list").asList;
        m_layer = mainComp.GetChild("layer").asTextField;
        m_time = mainComp.GetChild("time").asTextField;
        m_dtime = mainComp.GetChild("dtime").asTextField;
        titleCtrl = mainComp.GetController("titleCtrl");
        m_plyerm = mainComp.GetChild("player").asGraph;
        // The model is created once per panel instance and then reused, but a new GoWrapper is
        // built on every call.
        if (!model)
        {
            model = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/SpineMecanimGameObject")) as GameObject;
            modelAnimator = model.GetComponent<Animator>();
        }

        wrapper = new GoWrapper(model);
        model.transform.position = new Vector3(20f, -112f, 0f);
        model.transform.localScale = new Vector3(130f, 150f);
        m_plyerm.asGraph.SetNativeObject(wrapper);
    }

    public override void Init()
    {
        base.Init();
        GameUtils.Hero.isInvicible = true;
        // Init fills the panel only on success; the failure title and texts are set in Lose.
        if (Singleton<TowerSys>.Instance.m_curRoom.IsSuccess)
        {
            titleCtrl.SetSelectedIndex(1);
            m_rewards = Singleton<DropTower>.Instance.Curdrops;
            InitList();
            m_time.text = TimeTool.FormatTime(TowerSave.Loads().totaltime).Length <= 5
                ? $"{"00:"}{TimeTool.FormatTime(TowerSave.Loads().totaltime)}"
                : TimeTool.FormatTime(TowerSave.Loads().totaltime);
            m_dtime.text = TimeTool.FormatTime(Singleton<TowerSys>.Instance.m_curRoom.Time).Length <= 5
                ? $"{"00:"}{TimeTool.FormatTime(Singleton<TowerSys>.Instance.m_curRoom.Time)}"
                : TimeTool.FormatTime(Singleton<TowerSys>.Instance.m_curRoom.Time);
            m_layer.text = $"{Singleton<TowerSys>.Instance.CurStepsData.Level}{"层"}";
        }
    }

    void InitList()
    {
        m_list.itemRenderer = RenderListItems;
        m_list.numItems = m_rewards.Count;
    }

    private void RenderListItems(int index, GObject obj)
    {
        GLabel item = obj.asLabel;
        Items.line itemInfo = Items.getline(m_rewards[index].itemId);

        // Rewards are granted inside the renderer, so each time a row renders its reward is added
        // again. Type 6 items are first rolled into armor data for the current layer and always
        // count as one piece.
        if (itemInfo.type == 6)
        {
            ArmorData armorData =
                GameUtils.GetModule<ArmorManager>().TowerCalcRandArmor((int) itemInfo.id,
                    GameUtils.GetTowerLayer(Singleton<TowerSys>.Instance.m_curRoom.Layer));
            EquipInfo.line equipList = EquipInfo.getline(armorData.Id);
            item.icon = IconManager.GetUrlByFairyAtals("EquipIcon", armorData.Icon);
            item.GetChild("iconQua").asLoader.url = IconManager.GetQualityFrame(armorData.Quality);
            item.title = equipList.name;
            item.GetChild("num").text = "1";
            item.GetChild("level").text = $"{equipList.lv}{"级"}";
            obj.onClick.Clear();
            GameUtils.ItemMgr.AddItem((int)equipList.id,1,armorData);
            // Quality 4 or higher selects the gold effect name, lower quality the white one.
            var wrapper = new FguiWrapper(item.GetChild("Eff").asGraph,
                armorData.Quality >= 4 ? "vfx_ui_mota_JieSuan_huang" : "vfx_ui_mota_JieSuan_bai");
            // Effects are staggered 0.2 s per row: row 0 plays at 0.2 s and row 3 at 0.8 s, and
            // each hides its holder 0.5 s after playing.
            Timer.Instance.Add(0.2f * (index + 1), 0, () =>
            {
                GameUtils.PlayUiEffect(ref wrapper);
                Timer.Instance.Add(0.5f, 0, () =>
                {
                    wrapper.Holder.visible = false;
                });
            });
        }
        else
        {
            Items.line itemInfos = Items.getline(StringTool.toString(m_rewards[index].itemId));
            item.GetChild("num").text = ObscuredTool.toString(m_rewards[index].count);
            item.GetChild("level").text = string.Empty;
            item.title = itemInfos.name;
            item.icon = IconManager.GetUrlByFairyAtals(itemInfos.atlas, itemInfos.icon);
            item.GetChild("iconQua").asLoader.url = IconManager.GetQualityFrame((int) itemInfos.level);
            // Only non-armor rows open the item info popup on click, because armor rows have their
            // click handlers cleared.
            obj.onClick.Set(() => { GameUtils.ShowItemInfo(itemInfos); });
            GameUtils.ItemMgr.AddItem(m_rewards[index].itemId, (int) m_rewards[index].count);
            var wrapper = new FguiWrapper(item.GetChild("Eff").asGraph,
                (int) itemInfos.level >= 4 ? "vfx_ui_mota_JieSuan_huang" : "vfx_ui_mota_JieSuan_bai");
            Timer.Instance.Add(0.2f * (index + 1), 0, () =>
            {
                GameUtils.PlayUiEffect(ref wrapper);
                Timer.Instance.Add(0.5f, 0, () =>
                {
                    wrapper.Holder.visible = false;
                });
            });
        }

        // Every child is moved to (1000,1000) before the "anim" transition plays once, after the
        // same per-row delay used for the effect.
        for (int i = 0; i < item.numChildren; i++)
        {
            item.GetChildAt(i).SetXY(1000, 1000);
        }

        item.GetTransition("anim").Play(1, 0.2f * (index + 1), null);

        // From the 11th row on, the list scrolls to the bottom 0.2 s per index later, e.g. index
        // 10 at 2.0 s, just before that row's 2.2 s animation.
        if (index > 9)
        {
            Timer.Instance.Add(0.2f * index,0,()=>
            {
                m_list.scrollPane.SetPercY(1,true);
            });
        }
    }


    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_reBtn.onClick.Add(Return);
        m_nexBtn.onClick.Add(Next);
        m_repeatBtn.onClick.Add(Repeat);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_reBtn.onClick.Clear();
        m_nexBtn.onClick.Clear();
        m_repeatBtn.onClick.Clear();
    }

    void Return()
    {
        // Each exit restores Times(1) and drops the invincibility set in Init before leaving.
        GameUtils.Times(1);
        GameUtils.Hero.isInvicible = false;
        Close(60f);
        GameUtils.Hero.OutLevelEffectsFlow();
    }

    void Next()
    {
        GameUtils.Times(1);
        GameUtils.Hero.isInvicible = false;
        GameUtils.Hero.NextLayerEffectsFlow();
        Close(60);
    }

    void Repeat()
    {
        GameUtils.Times(1);
        GameUtils.Hero.isInvicible = false;
        // Re-enters the same layer number as the room just finished.
        Singleton<TowerSys>.Instance.EnterTower(Singleton<TowerSys>.Instance.m_curRoom.Layer);
        Close(60);
    }


    public void Lose()
    {
        titleCtrl.SetSelectedIndex(0);
        Ain();
        m_time.text = TimeTool.FormatTime(TowerSave.Loads().totaltime).Length <= 5
            ? $"{"00:"}{TimeTool.FormatTime(TowerSave.Loads().totaltime)}"
            : TimeTool.FormatTime(TowerSave.Loads().totaltime);
        m_dtime.text = TimeTool.FormatTime(Singleton<TowerSys>.Instance.Time).Length <= 5
            ? $"{"00:"}{TimeTool.FormatTime(Singleton<TowerSys>.Instance.Time)}"
            : TimeTool.FormatTime(Singleton<TowerSys>.Instance.Time);
        m_layer.text = $"{Singleton<TowerSys>.Instance.CurStepsData.Level}{"层"}";
    }

    public void Ain()
    {
        // Without an Animator nothing plays; weapon types not listed below also play nothing.
        if (!modelAnimator) return;
        var wpnType = (WeaponType) Singleton<PlayerEquipMgr>.Instance.CurWpn.Type;
        debug.log(wpnType);
        switch (wpnType)
        {
            case WeaponType.OneHandSword:
                modelAnimator.Play("die2");
                break;
            case WeaponType.TwoHandSword:
                modelAnimator.Play("die2");
                break;
            case WeaponType.Dagger:
                modelAnimator.Play("die2@dagger");
                break;
            case WeaponType.Hammer:
                modelAnimator.Play("die2@hammer");
                break;
            case WeaponType.Bow:
                modelAnimator.Play("die2@bow");
                break;
        }
    }

    /// <summary>
    /// Only changes the default close argument to 60.
    /// </summary>
    public override void Close(float time = 60f)
    {
        base.Close(time);
    }
}

/*
 * Runs a dropped item or armor pickup in the world. Awake caches the collider, the FairyGUI
 * children and the effect wrappers. SetData or SetArmorData fills in the visuals with the collider
 * turned off and can play a drop animation. When the animation ends (or at once, without one),
 * SetAsDropItem or SetAsArmorItem chooses the pickup mode and turns the collider back on.
 * OnTriggerEnter2D handles contact from the player or a pet, and items in Button mode leave pickup
 * to ItemInteract or ArmorInteract. The isAddBag flag stops an item from being collected twice,
 * and DestroyItem returns the object to the prefab pool.
 */
using System;
using CSV;
using DG.Tweening;
using FairyGUI;
using UnityEngine;
using UniRx;


public class ItemBase : MonoBehaviour
{
    #region 常量定义

    // 拾取方式
    private enum InteractType
    {
        // 接触即拾取
        Normal = 0,
        // 自动装入背包
        AutoInBag,
        // 点击按钮拾取
        Button
    };

    #endregion



    #region 自定义属性

    // 物品数据
    public Items.line Data;
    /// <summary>
    /// Non-null only after SetArmorData. AutoInBag uses it to choose between the armor path and the
    /// plain item path.
    /// </summary>
    public ArmorData Armor;
    // 物品类型
    public ItemType m_type;
    // 物品拾取类型
    private InteractType m_inteType;
    // 碰撞盒
    private Collider2D m_collider;
    // UIPanel
    private UIPanel m_panel;
    // 图标
    private GObject m_icon;
    // 标题
    private GObject m_title;
    // 阴影
    private GObject m_shadow;
    //标题底板
    private GObject m_tagBg;
    // 特效播放器
    private FguiWrapper m_wrapper;
    /// <summary>
    /// Exists only when the panel has an effectHolder1 child. Only the rare armor drop effect plays
    /// on it.
    /// </summary>
    private FguiWrapper m_wrapperExtra;
    #endregion


    #region 主要方法

    // 挂载对象初始化
    private void Awake()
    {
        // Every later method relies on this collider. SetData and SetArmorData turn it off, and
        // the SetAs methods turn it back on.
        m_collider = GetComponent<Collider2D>();

        // 必要组件和对象
        m_panel = GetComponent<UIPanel>();
        m_icon = m_panel.ui.GetChild("icon");
        m_title = m_panel.ui.GetChild("title");
        m_shadow = m_panel.ui.GetChild("shadow");
        m_tagBg = m_panel.ui.GetChild("tagbg");
        //特效
        m_wrapper = new FguiWrapper(m_panel.ui.GetChild("effectHolder").asGraph);
        GObject obj = m_panel.ui.GetChild("effectHolder1");
        if (obj != null)
        {
            m_wrapperExtra = new FguiWrapper(obj.asGraph);
        }


        // Shrinks the panel to 1% of its size and offsets it from the object's origin.
        m_panel.ui.displayObject.cachedTransform.localScale = Vector3.one * 0.01f;
        m_panel.ui.displayObject.cachedTransform.localPosition = new Vector3(-1f, 1.282f, 0);
    }

    /// <summary>
    /// 设置物品数据
    /// </summary>
    public void SetData(Items.line _itemData, Vector3 _origin, Vector3 _targetPos, bool _withDropAni)
    {
        // Resets state that may be left over from a pooled object. With the collider off, the item
        // cannot be touched until SetAsDropItem runs.
        isAddBag = false;
        m_collider.enabled = false;

        // 物品数据
        Data = _itemData;
        // Clears armor left over from a previous use, so AutoInBag takes the plain item path.
        Armor = null;

        // 特效
        if (GameUtils.CsvFieldNotEmpty(Data.effect))
        {
            GameUtils.PlayUiEffect(ref m_wrapper, Data.effect);
        }

        // 图标和名称
        if (m_icon != null)
        {
            m_icon.asLoader.url = IconManager.GetUrlByFairyAtals(Data.atlas, Data.icon);
            GameUtils.SetUiObjSorting(m_icon, "Foreground", 0);

            if (m_title != null)
            {
                // Shows the name only when dropShowName is 1. Otherwise the title is empty.
                m_title.text = ((int)Data.dropShowName == 1)? Data.name : string.Empty;

                if (m_tagBg != null)
                {
                    // An empty or one-character title hides the background.
                    m_tagBg.visible =
                        (m_title.text != null) && (m_title.text.Length > 1);
                }

                GameUtils.SetUiObjSorting(m_title,
                   "Foreground", 0);
            }
        }

        // 掉落动画
        if (_withDropAni)
        {
            // The callback runs when the arc ends. It shows the shadow and only then makes the
            // item collectable.
            ItemCollect.DoDropAni(gameObject, _origin, _targetPos,
                new ParabolaMotionArgs(2f, 0.5f, 0f, 1000), () =>
                {
                    if (m_shadow != null)
                    {
                        m_shadow.visible = true;
                    }

                    SetAsDropItem();
                });
        }
        else
        {
            SetAsDropItem();
        }
    }

    /// <summary>
    /// 设置为掉落物品
    /// </summary>
    private void SetAsDropItem()
    {
        // Called either at once or from the end of the drop animation. It sets the pickup mode and
        // turns on the collider.
        isAddBag = false;
        // 物品类型
        m_type = ObscuredTool.toEnum<ItemType>(Data.type);
        m_inteType = GetInteType(m_type);

        // 启用碰撞检测
        m_collider.enabled = true;

        // 组件
        if (m_inteType == InteractType.Button)
        {
            // Button-mode items get an ItemInteract, which is given DestroyItem as its callback.
            ItemInteract inte = gameObject.GetSafeComponent<ItemInteract>();
            inte.Init(Data, m_panel, DestroyItem);
        }
    }

    /// <summary>
    /// 设置装备数据
    /// </summary>
    public void SetArmorData(Items.line _itemData, ArmorData _armorData,
        Vector3 _origin, Vector3 _targetPos, bool _withDropAni)
    {
        // Same reset as SetData, but Armor is kept so that AutoInBag goes down the armor path.
        isAddBag = false;
        m_collider.enabled = false;

        // 物品装备和数据
        Data = _itemData;
        Armor = _armorData;

        // 品质大于1的装备播放对应品质的稀有特效
        bool isRare = _armorData.Quality > 1;

        // 特效
        if (isRare)
        {
            // Rare armor gets a quality-based effect. For example, Quality 3 gives "FVX_Armor_3",
            // and the config effect is then skipped.
            string effectKey = string.Format("FVX_Armor_{0}", _armorData.Quality);
            GameUtils.PlayUiEffect(ref m_wrapper, effectKey);
        } 
        else if (GameUtils.CsvFieldNotEmpty(Data.effect))
        {
            GameUtils.PlayUiEffect(ref m_wrapper, Data.effect);
        }

        // 图标和名称
        if (m_icon != null)
        {
            // Armor takes its icon from the fixed "EquipIcon" atlas and its own Icon, not from the
            // item row.
            m_icon.asLoader.url = IconManager.GetUrlByFairyAtals("EquipIcon", _armorData.Icon);
            GameUtils.SetUiObjSorting(m_icon, "Foreground", 0);

            if (m_title != null)
            {
                m_title.text = ((int)Data.dropShowName == 1) ? Data.name : string.Empty;

                if (m_tagBg != null)
                {
                    m_tagBg.visible =
                        (m_title.text != null) && (m_title.text.Length > 1);
                }

                GameUtils.SetUiObjSorting(m_title, 
                   "Foreground", 0);
            }
        }

        // 掉落动画
        if (_withDropAni)
        {
            if (isRare)
            {
                // Rare armor uses an arc with 0.2 in place of 2, plus a line motion. The += moves
                // the object up one unit as the arguments are built and passes that new position.
                ItemCollect.DoDropAniWithMove(gameObject, _origin, _targetPos,
                    new ParabolaMotionArgs(0.2f, 0.5f, 0f, 1000),
                    new LineMotionArgs(transform.position += Vector3.up * 1f, 0.5f, 0.8f),
                    () => {
                        // Plays the second effect on m_wrapperExtra, keyed by quality. For
                        // example, Quality 4 gives "FVX_ArmorDrop_4".
                        string key = string.Format("FVX_ArmorDrop_{0}", _armorData.Quality);
                        GameUtils.PlayUiEffect(ref m_wrapperExtra, key);
                    },
                    () =>
                    {
                        if (m_shadow != null)
                        {
                            m_shadow.visible = true;
                        }

                        SetAsArmorItem(_armorData);
                    });
            }
            else
            { 
                ItemCollect.DoDropAni(gameObject, _origin, _targetPos,
                    new ParabolaMotionArgs(2f, 0.5f, 0f, 1000), () =>
                    {
                        if (m_shadow != null)
                        {
                            m_shadow.visible = true;
                        }

                        SetAsArmorItem(_armorData);
                    });
            }
        }
        else
        {
            SetAsArmorItem(_armorData);
        }
    }

    /// <summary>
    /// 设置为掉落装备物品
    /// </summary>
    private void SetAsArmorItem(ArmorData _armorData)
    {
        // 物品类型
        m_type = ObscuredTool.toEnum<ItemType>(Data.type);
        // Mirrors SetAsDropItem but does not reset isAddBag.
        m_inteType = GetInteType(m_type);

        // 启用碰撞检测
        m_collider.enabled = true;

        // 组件
        if (m_inteType == InteractType.Button)
        {
            // Button-mode armor gets an ArmorInteract holding both the row and the ArmorData.
            ArmorInteract inte = gameObject.GetSafeComponent<ArmorInteract>();
            inte.Init(Data, _armorData, m_panel, DestroyItem);
        }
    }

    /// <summary>
    /// 获取拾取方式
    /// </summary>
    private InteractType GetInteType(ItemType type)
    {
        // Any type not listed falls back to Normal, which means pickup on contact.
        switch (type)
        {
            case ItemType.Currency:     // 货币
            case ItemType.AssetHeap:    // 资源堆
                return InteractType.Normal;
            case ItemType.Consumables:  // 消耗品
            case ItemType.Normal:       // 普通类
            case ItemType.Armor:        // 装备
            case ItemType.Sprite:       // 精灵
            case ItemType.Special:      // 特殊类
            case ItemType.Skill:        // 技能书
                return InteractType.AutoInBag;
            case ItemType.Magic:         // 修炼
                return InteractType.Button;
            default:
                return InteractType.Normal;
        }
    }

    /// <summary>
    /// 物体碰撞
    /// </summary>
    public void OnTriggerEnter2D(Collider2D _co)
    {
        // Button-mode items ignore contact entirely and are collected only through their interact
        // component.
        if (m_inteType == InteractType.Button)
        {
            return;
        }

        // 人物碰撞
        if ((_co.CompareTag(TagMgr.Player) && (_co.gameObject.layer == LayersMgr.DefaultLayer))
            || _co.CompareTag(TagMgr.Pet))
        {

            // 自动拾取
            if (m_inteType == InteractType.AutoInBag || Data.type == 1)
            {
                // Also used for rows with type 1, whatever their pickup mode.
                AutoInBag();
                return;
            }

            // Blocks a second contact. The flag is set before the switch runs.
            if (isAddBag)
            {
                return;
            }
            isAddBag = true;
            // 特殊类型处理
            switch (m_type)
            {
                // 金币
                case ItemType.AssetHeap:
                    {
                        // An empty range returns with isAddBag already set, so later contacts also
                        // return early.
                        if (Data.currencyRange.Count <= 0)
                        {
                            return;
                        }

                        // Rolls between the first two range values. Both the currency id (parsed
                        // from extraArgs) and the suck flag come from the row.
                        int rolledValue = GameUtils.Range(Data.currencyRange[0], Data.currencyRange[1]);
                        CollectCurrency(int.Parse(Data.extraArgs), rolledValue, Data.suck == 1);
                    }
                    break;
                    // buff类型消耗品
                case ItemType.Consumables:
                    {
                        // Pets cannot trigger buff consumables. Returning here also skips the
                        // AddItem below.
                        if (_co.CompareTag(TagMgr.Pet))
                        {
                            return;
                        }

                        GameUtils.HeroObj.AddBuff((int)Data.buffID);
                        DestroyItem();
                    }
                    break;
                //通货型
                case ItemType.Normal:
                    {
                        if (_co.CompareTag(TagMgr.Pet))
                        {
                            return;
                        }
                        DestroyItem();
                    }
                    break;
            }

            // Reached by every case that breaks out of the switch, and by types with no case, so
            // those items are also added once to ItemMgr.
            GameUtils.ItemMgr.AddItem(Data.id, 1);
        }
    }

    // 自动装入背包
    private bool isAddBag = false;
    /// <summary>
    /// A full bag shows a tip and returns before isAddBag is set, so a later contact tries again.
    /// </summary>
    private void AutoInBag()
    {
        if (isAddBag)
        {
            debug.log("道具已经进入背包了!!!", Data.id);
            return;
        }

        if (Armor != null)
        {
            if (Singleton<BagMgr>.Instance.IsBagFull())
            {
                GameUtils.ShowTips("拾取装备失败！背包已满");
                GameUtils.BattleUi.m_bagflag.visible = true;
                return;
            }
            GameUtils.GetModule<ArmorManager>().ObtainArmor(Armor);
        }
        else
        {
            GameUtils.ItemMgr.AddItem(Data.id, 1);
        }

        // Set before the event is sent, so any contact in the meantime hits the guard at the top.
        isAddBag = true;
      

        // 通知拾取
        vp_GlobalEvent<ItemBase>.Send("ItemToBag", this);
        CompositeDisposable dispose = new CompositeDisposable();
        // Destruction waits one frame, and the subscription disposes itself once it has fired.
        Observable.NextFrame().Subscribe(
                _ =>
                {
                    DestroyItem();
                    dispose.Dispose();
                }
                ).AddTo(dispose);
    }

    /// <summary>
    /// 销毁
    /// </summary>
    private void DestroyItem()
    {
        // Setting the flag and turning off the collider stop any further pickup, even if the
        // object stays alive.
        isAddBag = true;
        m_collider.enabled = false;

        // An inactive object is not handed back to the pool again.
        if (gameObject.activeSelf)
        {
            ObjLoadManager.DestroyObj(gameObject, PoolType.Prefab);
        }
    }

    #endregion


    #region 数值计算

    /// <summary>
    /// 采集货币
    /// </summary>
    /// <param name="id">货币类型id</param>
    /// <param name="count">拿到的数量</param>
    /// <param name="suck">	是否增加吸收配置的范围</param>
    private void CollectCurrency(int id, int count, bool suck)
    {
        Items.line DataNew = Items.getline(StringTool.toString(id));

        // The rolled amount is only shown on the hero here, and the heap is destroyed.
        DestroyItem();
        GameUtils.Hero.ShowCurrencyLabel(id, count);
    }

    #endregion
}

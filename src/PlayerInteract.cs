/*
 * Lets the player pick up nearby items and buy from field merchants through two battle UI buttons.
 * Items announced on DoItemInteract join showUi. Show then picks the nearest one in range, reveals
 * its panel, makes it CurItem and closes the others. Ccount keeps Show rerunning on a timer while
 * the list has entries, and Stop ends that timer once the list is empty. Trigger enter and exit
 * show or close NPCs and set CurCommodity for merchants. Items sent on ItemToBag may get an effect
 * that flies to the bag button. Buy and Select act on the current merchant or item.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using CSV;

public class PlayerInteract : MonoBehaviour
{
    private GObject m_selectBtn;
    private GObject m_buyBtn;

    //交互类
    private ItemInteract curItem;

    /// <summary>
    /// Show passes over any item whose m_id equals this value, so it never becomes CurItem that
    /// way.
    /// </summary>
    public int SpriteCurCarryItemID;

    public FieldCommodity curCommodity;

    //显示交互面板的类
    public List<ItemInteract> showUi = new List<ItemInteract>();

    private Transform tf;
    private Player m_player;
    private ItemManager itemManager;

    /// <summary>
    /// Setting a merchant shows the buy button and setting null hides it. The setter needs
    /// m_buyBtn, which InitBuy assigns in Start.
    /// </summary>
    public FieldCommodity CurCommodity 
    { 
        get => curCommodity;
        set 
        {
            m_buyBtn.visible = value != null;
            curCommodity = value;
        }
    }
    /// <summary>
    /// The first set creates the select button instead of toggling it, so that call leaves its
    /// visibility unchanged.
    /// </summary>
    public ItemInteract CurItem
    {
        get => curItem;
        set
        {
            if (m_selectBtn == null)
            {
                InitSelect();
            }
            else
            {
                m_selectBtn.visible = value != null;
            }
            curItem = value;
        }
    }

    public void Init(Player player)
    {
        m_player = player;
        itemManager = GameUtils.ItemMgr;
    }

    private void Awake()
    {
        tf = this.transform;
        // Registered in Awake so items created later are collected. Destroyed or non-player items
        // are ignored, and the select button is created before any CurItem set.
        vp_GlobalEvent<ItemInteract>.Register("DoItemInteract", (inte) =>
        {
            if (m_selectBtn == null)
            {
                InitSelect();
            }
            if (inte && inte.isPlayerInteract)
            {
                showUi.Add(inte);
                Show();
                Ccount();
            }
        });
        // Armor of quality 4 or higher always gets the effect. Otherwise the ItemAutoInBagEff roll
        // decides, and a failed roll only logs.
        vp_GlobalEvent<ItemBase>.Register("ItemToBag", item =>
        {
            if (item.Armor != null && item.Armor.Quality >= 4)
            {
                AutoInBag(item);
            }
            else if (EffectsMgr.ins.ItemAutoInBagEff.InRand())
            {
                AutoInBag(item);
            }
            else
            {
                debug.log($"嘿嘿嘿,不小心丢失了!!!!");
            }
        });
    }

    /// <summary>
    /// 自动收集文理解,
    /// </summary>
    private void AutoInBag(ItemBase _item)
    {
        //第一步 获取到物体所在的UI位置 把拾取的物体UI放置上去
        Vector3 v = Camera.main.WorldToScreenPoint(_item.transform.position);
        // Screen coordinates start at the bottom-left and the UI root's at the top-left, so y is
        // flipped before converting. For example, y 100 on a 1080-high screen becomes 980.
        v.y = Screen.height - v.y;

        GComponent com = UIPackage.CreateObject("Item", "ItemEff").asCom;
        GRoot.inst.AddChild(com);
        Vector2 localPos = GRoot.inst.GlobalToLocal(v);
        com.position = localPos;
        Vector2  toPos = GameUtils.BattleUi.GetBagBtnPos();
        string eff = "FVX_Item";
        // Quality above 1 picks an effect named after the quality, e.g. quality 3 gives
        // FVX_Item_3. Anything else uses FVX_Item.
        if(_item.Armor!=null && _item.Armor.Quality > 1)
        {
            eff = $"FVX_Item_{_item.Armor.Quality}";
        }
        if(_item.Armor!=null && _item.Armor.Quality>=0)
        {
            GameUtils.BattleUi.m_bagflag.visible = true;
        }

        FguiWrapper ew = new FguiWrapper(com.GetChild("holder").asGraph, eff);
        GameUtils.PlayUiEffect(ref ew);
        GameObject vfxObj = ew.Wrapper.wrapTarget;
        vfxObj.ClearTrailRenderPoint();

        // The per-frame update runs three phases in order. The appear phase waits 0.3 seconds, the
        // move phase flies toward the bag button with speed growing 10% each frame, and the end
        // phase waits another 0.3 seconds before tearing everything down.
        float timer = 0.3f;
        float speed = 300;
        bool syncPos = true;
        bool move = false;
        bool endShow = false;
        var dispose = new CompositeDisposable();
        vfxObj.UpdateAsObservable().Subscribe(_=> {
            if (syncPos)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    vfxObj.transform.Find("appear").gameObject.SetActive(false);
                    syncPos = false;
                    move = true;
                }
            }
            if(move)
            {
                speed *= 1.1f;
                // MoveTowards never overshoots, so the panel lands on toPos and the 0.1 distance
                // test ends the move.
                com.position = Vector3.MoveTowards(com.position, toPos, speed * Time.deltaTime);
                if (Vector2.Distance(com.position,toPos) <=0.1f)
                {
                    vfxObj.transform.Find("trail").gameObject.SetActive(false);
                    vfxObj.transform.Find("end").gameObject.SetActive(true);
                    move = false;
                    endShow = true;
                    timer = 0.3f;
                }

            }
            if(endShow)
            {
                timer -= Time.deltaTime;
                if(timer<=0)
                {
                    endShow = false;
                    if (_item.Armor != null && _item.Armor.Quality > 1)
                    {
                        GameUtils.ShowUiTxt($"已获得{GameUtils.uiToQuaColor($"{_item.Armor.Name}(等级{_item.Armor.Level})", _item.Armor.Quality)}");
                    }
                    // Disposing dispose also ends this subscription, which was added to it, so the
                    // update stops after this frame.
                    ew.Dispose();
                    com.Dispose();
                    dispose.Dispose();
                }
            }
        }).AddTo(dispose);

    }

    private void Start()
    {
        InitBuy();
    }

    
    private void InitBuy()
    {
        m_buyBtn = GameUtils.BattleUi.GetBuy();
        m_buyBtn.onClick.Clear();
        m_buyBtn.onClick.Add(Buy);
    }

    private void InitSelect()
    {
        m_selectBtn = GameUtils.BattleUi.GetSmall();
        m_selectBtn.onClick.Clear();
        m_selectBtn.onClick.Add(Select);
    }

    /// <summary>
    /// Show compares this with squared distances, so a limit of 1 still means one unit of distance.
    /// </summary>
    private float m_MinDic = 1f;
    /// <summary>
    /// 进入房间
    /// </summary>
    public void EnterRoom()
    {
        // Entering a room drops every tracked item, and Show then clears CurItem because the list
        // is empty.
        showUi.Clear();
        Show();
        Ccount();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        var item = collision.transform.GetComponent<InteractBase>();
        // Either of these two collider names switches the battle UI to auto.
        if (collision.name == "EndChapterDoor(Clone)" || collision.name == "EnterPos")
        {
            GameUtils.BattleUi.m_isAuto = true;
        }
        if (item && item is Npc)
        {
            // An NPC without a key gets the current time as its key, so the exit handler can tell
            // whether it is the tracked merchant.
            if (item.key <= 0)
            {
                item.key = TimeTool.GetNow();
            }
            item.Show();
            if(item is FieldCommodity)
            {
                FieldCommodity tmp = item as FieldCommodity;
                if (!tmp.isBuyWin)
                {
                    CurCommodity = item as FieldCommodity;
                    CurNpcCommodityKey = CurCommodity.key;
                }
            }
        }
    }
    public void OnTriggerExit2D(Collider2D collision)
    {
        var item = collision.transform.GetComponent<InteractBase>();
        if (item && item is Npc)
        {
            item.Close();
            if (item is FieldCommodity)
            {
                FieldCommodity tmp = item as FieldCommodity;
                // The merchant is cleared only if its isBuyWin is false and its key matches the
                // one stored on entry.
                if (!tmp.isBuyWin && tmp.key == CurNpcCommodityKey)
                {
                    CurCommodity = null;
                }
            }
        }
    }

    CompositeDisposable disposable;
    private void Ccount()
    {
        //计数器为空 ,并且显示列表数量不为0 
        if (disposable == null && showUi.Count > 0)
        {
            // GameUtils.LateUpdate with 5 and Show reruns the nearest-item check. The null guard
            // keeps a single subscription.
            disposable = GameUtils.LateUpdate(5, Show);
        }
    }

    private void Stop()
    {
        // This stops only once showUi is empty, so Show's removal of dead entries ends the timer
        // when the last one goes.
        if (showUi.Count <= 0 && disposable != null)
        {
            disposable.Dispose();
            disposable = null;
        }
    }


    /// <summary>
    /// 购买物品
    /// </summary>
    private void Buy()
    {
        if (CurCommodity == null)
        {
            return;
        }
        CurCommodity.Buy(OnBuy);
    }

    public int CurNpcCommodityKey;
    /// <summary>
    /// 购买物品的回调
    /// </summary>
    public void OnBuy(CommodityIsAcquire type)
    {
        switch(type)
        {
            case CommodityIsAcquire.May:
                // Success reports the purchase with an id built from the merchant row's ID and its
                // expendTyep. It then clears the merchant, which hides the buy button.
                AndroidPlatformGateway.OnPurchase($"FieldMerchant{CurCommodity.m_data.ID.toString()}", 1, (int)CurCommodity.m_data.expendTyep);
                CurCommodity = null;
                break;
            case CommodityIsAcquire.BagFull:
                GameUtils.ShowTips("背包已经不够了!!!!");
                break;
            case CommodityIsAcquire.CostItem:
                // expendTyep 2 and 3 each offer a confirm box that opens the shop sub-panel with
                // its own argument. Any other type only shows a tip.
                if (CurCommodity.m_data.expendTyep ==2)
                {
                    GameUtils.ShowConfirmBox($"钻石不足，是否前往商城购买",(bool succ)=> {
                        if(succ)
                        {
                            GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                        }
                    },"确定","取消");
                }
                else if(CurCommodity.m_data.expendTyep == 3)
                {
                    GameUtils.ShowConfirmBox($"魂不足，是否前往商城购买", (bool succ) => {
                        if (succ)
                        {
                            GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 5);
                        }
                    }, "确定", "取消");
                }
                else
                {
                    GameUtils.ShowTips("没有足够的小钱钱");
                }
                break;
        }
    }

    private static System.Action<bool> afd;
    private static System.Action<bool> afe;

    /// <summary>
    /// 拾取按钮
    /// </summary>
    private void Select()
    {
        if (CurItem == null)
        {
            return;
        }

        // A failed pickup leaves the item and button as they are. On success the destroy callback
        // disposes the panel before the caller's cleanup, then Show picks the next item.
        bool successful = Add(CurItem.m_data.id, CurItem);
        if (successful)
        {
            if (CurItem.m_destroyItem != null)
            {
                CurItem.m_destroyItem();
            }
            CurItem = null;
            Show();
        }
    }

    /// <summary>
    /// 拾取物品
    /// </summary>
    public bool Add(int _id, ItemInteract item)
    {
        int tempID = _id;
        // Armor needs a free bag slot and goes to the armor manager, with its armor id logged.
        // Other items are added to the item manager by table id with count 1.
        if(item && item is ArmorInteract)
        {
            if(Singleton<BagMgr>.Instance.IsBagFull())
            {
                GameUtils.ShowTips("拾取装备失败！背包已满");
                return false;
            }

            ArmorInteract t = (ArmorInteract)item;
            tempID = t.m_armorData.Id;
            GameUtils.GetModule<ArmorManager>().ObtainArmor(t.m_armorData);
        }
        else
        {
            itemManager.AddItem(_id, 1);
        }

        debug.log($"拾取物品的ID: " + tempID);
        if (item)
        {
            // Removing the item from showUi keeps Show from picking it again.
            showUi.Remove(item);
        }
        return true;
    }

    List<int> showlist = new List<int>();
    public float EffIntervalTime = 1f;
    /// <summary>
    /// 显示交互图标
    /// </summary>
    public void Show()
    {
        // reID is the index of the nearest item in range, and showlist holds the indexes of items
        // currently shown. After the scan, every entry in showlist except reID is closed.
        int reID = -1;
        showlist.Clear();
        if (showUi.Count > 1)
        {
            float minDic = 999;
            float dic = 0;
            // The loop runs backwards so RemoveAt does not shift indexes still to be visited;
            // indexes already stored in reID and showlist are shifted down on each removal.
            for (int i = showUi.Count - 1; i >= 0; i--)
            {
                ItemInteract tmp = showUi[i];
                int fore = i;
                if (!tmp)
                {
                    showUi.RemoveAt(i);
                    if (reID > i) reID--;
                    for (int j = 0; j < showlist.Count; j++) showlist[j]--;
                    Stop();
                    continue;
                }
                if (tmp.m_id == SpriteCurCarryItemID)
                {
                    continue;
                }

                // Squared distance avoids a square root. minDic starts at 999, so the first
                // in-range item always becomes the candidate, and only items under m_MinDic count.
                dic = (tf.position - tmp.transform.position).sqrMagnitude;
                if (dic < minDic && dic <m_MinDic)
                {
                    reID = fore;
                    minDic = dic;
                }
                if (tmp.isShow)
                {
                    showlist.Add(fore);
                }


            }
            // If the nearest item is already shown, it is dropped from showlist so it stays open.
            // Otherwise it is shown and made current, unless it is the carried item.
            if (reID >= 0)
            {
                ItemInteract tmp = showUi[reID];
                if (tmp.isShow)
                {
                    for (int i = 0; i < showlist.Count; i++)
                    {
                        if (reID == showlist[i])
                        {
                            showlist.RemoveAt(i);
                            break;
                        }
                    }
                }
                else
                {
                    if(tmp.m_id == SpriteCurCarryItemID)
                    {
                        return;
                    }
                    tmp.Show();
                    CurItem = tmp;
                }
            }
            else
            {
                // With nothing in range, CurItem is cleared, but items already shown are still
                // closed below.
                CurItem = null;
            }
            if (showUi.Count > 0)
            {
                for (int i = 0; i < showlist.Count; i++)
                {
                    showUi[showlist[i]].Close();
                }
            }

        }
        else if (showUi.Count == 1)
        {
            // A single entry is shown when in range and closed otherwise, or removed if destroyed.
            // The carried item is left untouched.
            var tmp = showUi[0];
            if (tmp)
            {
                float dic = (tf.position - tmp.transform.position).sqrMagnitude;
                if (dic < m_MinDic)
                {
                    if (tmp.m_id == SpriteCurCarryItemID)
                    {
                        return;
                    }
                    tmp.Show();
                    CurItem = tmp;
                }
                else
                {
                    if (tmp.m_id == SpriteCurCarryItemID)
                    {
                        return;
                    }
                    tmp.Close();
                    CurItem = null;
                }
            }
            else
            {
                showUi.RemoveAt(0);
                Stop();
            }
        }
        else
        {
            // An empty list only clears CurItem.
            CurItem = null;
        }

    }
}

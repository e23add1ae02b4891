/*
 * A merchant NPC that, once its room has loaded, stocks goods for the current chapter and records
 * purchases per room. SelfInit answers the first RoomLoadFinish event by scheduling OnSelfInit one
 * second later. OnSelfInit loads this room's save, keeps the table rows whose group equals the
 * chapter id and whose exist flag is 1, hides every FieldCommodity child, and then activates the
 * child whose name holds each row's y and x. It calls Creation on each slot in turn through a
 * timer. OnBuy shows a random thank-you line and marks the good as bought in the room save.
 */
using CSV;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 野外商人NPC类
/// </summary>
public class FieldMerchants : Villager
{
    public ArmorManager m_ArmorMag;
    /// <summary>
    /// Ids of scenario rows whose content OnBuy adds to its built-in pool of after-purchase lines.
    /// </summary>
    [Header("添加购买成功剧情表ID")]
    public int[] BuyTalkScenarioId;
    /// <summary>
    /// Per-room purchase record, stored under the FieldMerchants key with the current room's X and
    /// Y; each write targets whichever room is current at the time of the call.
    /// </summary>
    public class FieldMerchantsSave
    {
        /// <summary>
        /// One good: its id, whether it has been bought, and its commodity bag.
        /// </summary>
        public class ItemCommodityBag
        {
            public int id;
            public bool isBuyWin;
            public CommodityBag bag;
            public ItemCommodityBag(int  id,bool  isBuyWin,CommodityBag  bag)
            {
                this.id = id;
                this.isBuyWin = isBuyWin;
                this.bag = bag;
            }
        }
        public List<ItemCommodityBag> items = new List<ItemCommodityBag>();
        /// <summary>
        /// Reads the record for the current room; when none exists, an empty one is created and
        /// saved at once so later reads find it.
        /// </summary>
        public static FieldMerchantsSave Load()
        {
            var room = GameUtils.GetModule<RoomManager>().CurRoom;

            var result = SaveManager.Instance.GetRoomData<FieldMerchantsSave>(SaveManager.MapSaveKey.FieldMerchants, room.X, room.Y);

            if (result == null)
            {
                result = new FieldMerchantsSave();
                result.Save();
            }

            return result;
        }
        public void Add(int id, bool isBuyWin, CommodityBag bag)
        {
            items.Add(new ItemCommodityBag(id, isBuyWin, bag));
        }
        /// <summary>
        /// Indexes items by list position, not by the id field, so the argument must be a position
        /// in items; the change is saved straight away.
        /// </summary>
        public void BuyWin(int id)
        {
            items[id].isBuyWin = true;

            var room = GameUtils.GetModule<RoomManager>().CurRoom;

            SaveManager.Instance.SaveRoomData(SaveManager.MapSaveKey.FieldMerchants, room.X, room.Y, this);
        }
        public void Save()
        {
            var room = GameUtils.GetModule<RoomManager>().CurRoom;

            SaveManager.Instance.SaveRoomData(SaveManager.MapSaveKey.FieldMerchants, room.X, room.Y, this);
        }
    }

    /// <summary>
    /// Assigned in OnSelfInit; OnBuy writes purchases through it, so buying relies on that setup
    /// having run.
    /// </summary>
    public FieldMerchantsSave m_Save;
    public Player m_player;
    public ItemManager itemManager;

    public List<FieldCommodity> m_FieldList = new List<FieldCommodity>();

    /// <summary>
    /// Overwritten in OnSelfInit with the current chapter id, or 1 when there is no room manager or
    /// chapter data.
    /// </summary>
    [Header("野外商人  组ID")]
    public int group = 1;

    protected override void Awake()
    {
        base.Awake();
        // Subscribes on Awake, and OnDestroy unsubscribes so the event cannot call into a
        // destroyed merchant.
        vp_GlobalEvent.Register("RoomLoadFinish", SelfInit);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        vp_GlobalEvent.Unregister("RoomLoadFinish", SelfInit);
    }

    /// <summary>
    /// One-shot guard: only the first RoomLoadFinish schedules setup, and later ones are ignored.
    /// </summary>
    private bool isok = true;
    public void SelfInit()
    {
        if (isok)
        {
            //上下两个野外商人的问题
            isok = false;
            Timer.Instance.Add(1f, 1, () => { OnSelfInit(); });
        }
    }
    protected void OnSelfInit()
    {
        // Calls the inherited Start explicitly; Npc.Start's IsInit flag keeps its
        // InitData/InitUi/Init sequence to a single run.
        base.Start();
        m_ArmorMag = GameUtils.GetModule<ArmorManager>();
        RoomManager roomMgr = GameUtils.GetModule<RoomManager>();
        if (roomMgr!=null&& roomMgr.CurChapterData != null)
        {
            group = (int)roomMgr.CurChapterData.id;
        }
        else
        {
            group = 1;
        }
        m_player = GameUtils.Hero;
        itemManager = GameUtils.ItemMgr;

        m_Save = FieldMerchantsSave.Load();

        List<FieldMerchant.line> merList = new List<FieldMerchant.line>();

        // Walks every table row by index, fetches its ID, and looks the full row up by that ID.
        for (int i = 0; i < FieldMerchant.Instance().num(); i++)
        {
            var v = FieldMerchant.Instance().get(i, "ID");
            var line = FieldMerchant.getline(v);
            if (line.group == group && line.exist == 1)
            {
                merList.Add(line);
            }
        }

        // GetComponentsInChildren without includeInactive returns only active objects, so only
        // slots active at this moment are collected.
        m_FieldList = new List<FieldCommodity>(transform.GetComponentsInChildren<FieldCommodity>());

        for (int i = 0; i < m_FieldList.Count; i++)
        {
            m_FieldList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < merList.Count; i++)
        {
            var data = merList[i];

            for (int j = 0; j < m_FieldList.Count; j++)
            {
                var cur = m_FieldList[j];

                // A slot's object name must hold at least two '|'-separated integers, row first: a
                // slot named "2|4" matches a table row with y = 2 and x = 4.
                int[] f1 = StringTool.toIntArr(cur.transform.name, '|');

                if (f1[0] == data.y && f1[1] == data.x)
                {
                    cur.gameObject.SetActive(true);

                    // The index passed is the row's position in merList, not its table ID.
                    cur.Init(i, data, this);

                    // Each row fills at most one slot, which is the first slot whose name matches.
                    break;
                }
            }
        }
        // num is shared with the timer callback and advances on each call, so Creation runs
        // through m_FieldList in list order, including slots that were left hidden.
        int num = 0;
        Timer.Instance.Add(0.05f, m_FieldList.Count, () =>
        {

            m_FieldList[num].Creation();
            num++;

        });

        m_Save.Save();
    }

    /// <summary>
    /// Builds a pool of the built-in idle lines plus the content of each inherited talkScenarioId
    /// row, then hands the pool to Dialogues through toLucky.
    /// </summary>
    public void ShowA()
    {
        List<string> daiajian = new List<string>()
        {
            "除了不存在的其他都要哦 !"
            ,"吃饭了嘛?"
            ,"欢迎光临.有什么可以帮您的么,朋友?"
            ,"你怎么还没有宠物啊"
            ,"没人生来杰出!"
            ,"我原先也像你一样，直到我膝盖中了一箭."
            ,"有人受伤了吗？"
            ,"对待装备要像对待情人一样"
            ,"呦!路过的那个小伙，挺帅的嘛"
            ,"要找最好的商人，找我就对喽！"
            ,"今天天气真好！"
            ,"你的身上，充满了钱的味道"
            ,"金币碰撞的声音，是最美丽的音乐"
            ,"说有钱不一定能带来幸福，那是无知者说的话！"
        };

        for (int i = 0; i < talkScenarioId.Length; i++)
        {
            var line = scenario.getline(talkScenarioId[i]);

            var content = line.content;

            daiajian.Add(content);
        }

        Dialogues(daiajian.toLucky());
    }

    public override void ShowDialogues()
    {
        base.ShowDialogues();
    }

    /// <summary>
    /// id is passed on to FieldMerchantsSave.BuyWin, so it must be a position in m_Save.items.
    /// After the line is shown and the purchase is saved, the battle UI's button is refreshed.
    /// </summary>
    public void OnBuy(int id)
    {
        List<string> daiajian = new List<string>()
        {
            "谢谢惠顾!"
            ,"我这里是最好的!"
            ,"行家啊!"
            ,"真有眼光!"
            ,"以后常来.."
            ,"还有什么需要我的帮助吗?"
            ,"好运伴你同行!!"
            ,"我得先来数数钱..."
            ,"昂！哈哈哈哈..."
            ,"请走好~~"
            ,"天气马上要变冷了，请多穿点衣服~~"
            ,"下次再见"
            ,"你不是一个人在战斗！让我们一起，去屠龙！"
            ,"一路走好"
        };

        for (int i = 0; i < BuyTalkScenarioId.Length; i++)
        {
            var line = scenario.getline(BuyTalkScenarioId[i]);

            var content = line.content;

            daiajian.Add(content);
        }
        Dialogues(daiajian.toLucky());

        m_Save.BuyWin(id);
        GameUtils.BattleUi.UpReHpBtn();

    }
}

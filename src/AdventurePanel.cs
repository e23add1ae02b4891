/*
 * Drives the treasure-hunt panel where sprites are sent on timed missions. Three saved mission
 * slots are filled with random missions from the SpriteMission table. They are then split into a
 * list of idle missions and a list of running ones. SetPanelData opens a chooser for one mission,
 * and sprites are picked either by OneKeySendSprite or by hand through ShowAllSpritePanel, the
 * add/minus callbacks and OnClickComfirm, all of which fill finalSelect. OnClickStartAdven records
 * the picks and moves the mission item to the running list; once TimeNet reports the start time
 * saved, it starts every running item.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using FairyGUI.Utils;
using System;

public class AdventurePanel : UISubPanel
{

    GList AdventrueList;//冒险小屋列表
    public GList AlreadyAdventrueList;//已就位的副本列表
    GList ChooseList;//选择精灵列表

    GObject AlreadyAdven;//已上场精灵任务
    GObject AlreadyText; //副本内容
    GObject ChooseSpritePanel;
    GObject AllSpritePanel;

    GObject BackBtn;
    GObject BackBtn1;
    GObject AdvenTime;

    GObject Send;

    GObject Sprite1Level;
    GObject Sprite2Level;
    public GObject TanHao;
    GObject Sprite1;//已选择的第一个精灵
    GObject Sprite2;//已选择的第二个精灵
    GObject AllSpriteCloseBtn;

    GObject ComfirmBtn;
    GObject StartAdven;

    GObject MissionBtn;//已冒险列表
    GObject AlreadyBtn;//冒险小屋列表

    GObject NoSpriteText;//没有精灵可供选择

    GLoader FightIcon1;
    GLoader FightIcon2;

    Controller spritecount;//出战精灵数量
    Controller listc;//上下列表的切换

    Controller Sprite1State;//第一个精灵的出战状态
    Controller Sprite2State;//第二个精灵的出战状态

    Controller Sprite1Star;//第一个精灵
    Controller Sprite2Star;//第二个精灵

    Controller ArrowController;//左方箭头
    Controller ArrowController1;//右方箭头

    /// <summary>
    /// Row of the mission table last drawn by SetMissionData; its rate columns are read there as
    /// cumulative thresholds.
    /// </summary>
    CSV.SpriteMission.line missionData;//精灵任务相关数据
    /// <summary>
    /// Set by SetPanelData to 2 when the chosen mission has two awards, else 1; OneKeySendSprite
    /// and RefreshAllSpriteList compare against it.
    /// </summary>
    int NeedSpriteNum;//需要精灵数量
    /// <summary>
    /// Counter kept in step with selectSpriteNum by the add and minus callbacks, reset to 0 when
    /// the chooser closes.
    /// </summary>
    int SelectedSpriteNum;//已经选择的精灵数量
    /// <summary>
    /// Guards the one-time build of ChooseList per chooser session; ChoosePanelClose clears it so
    /// the next opening rescans the available sprites.
    /// </summary>
    bool isInit = false;
    bool isClickedOneKey = false;//已经自动派遣了没有
    /// <summary>
    /// missionIDList, FightMission and notFightMission are rebuilt by both list-init methods, and
    /// the list renderers read FightMission and notFightMission by index, so a rebuild changes what
    /// any later re-render shows.
    /// </summary>
    List<int> missionIDList = new List<int>();
    List<int> spirteIdList = new List<int>();
    /// <summary>
    /// spriteNum holds the sprite ids shown in ChooseList, selectSpriteNum the ids picked there in
    /// click order, and finalSelect the ids OnClickStartAdven will send.
    /// </summary>
    List<int> spriteNum = new List<int>();
    List<int> selectSpriteNum = new List<int>();
    List<int> finalSelect = new List<int>();
    List<int> notFightMission = new List<int>();
    List<int> FightMission = new List<int>();
    int curMissionID = 0;//当前的任务ID
    /// <summary>
    /// adventureData, tmp and ad are scratch objects: each use points one at a mission by setting
    /// missionID and then reads or writes its fields.
    /// </summary>
    AdventureData adventureData = new AdventureData();
    AdventureItem tar = new AdventureItem();
    AdventureData tmp = new AdventureData();
    AdventureData ad = new AdventureData();
    GObject itemTmp = new GObject();
    AdventureItem AlreadyItem = new AdventureItem();
    /// <summary>
    /// One generator shared by the mission, award and time draws; inside SetMissionData a local
    /// float with the same name hides it.
    /// </summary>
    System.Random Random = new System.Random();

    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);
        AdventrueList = this.GetChild("AdventrueList").asList;
        AlreadyAdventrueList = this.GetChild("AlreadyAdventrueList").asList;

        ChooseList = this.GetChild("ChooseList").asList;



        AlreadyAdven = this.GetChild("AlreadyAdven");
        AlreadyText = this.GetChild("AlreadyText");

        ChooseSpritePanel = this.GetChild("ChooseSpritePanel");
        AllSpritePanel = this.GetChild("AllSpritePanel");

        BackBtn = this.GetChild("Back");
        BackBtn1 = this.GetChild("Back1");
        MissionBtn = this.GetChild("MissionBtn");
        AlreadyBtn = this.GetChild("AlreadyBtn");
        AdvenTime = this.GetChild("AdvenTime");

        Send = this.GetChild("Send");

        Sprite1Level = this.GetChild("Sprite1Level");
        Sprite2Level = this.GetChild("Sprite2Level");
        Sprite1 = this.GetChild("Sprite1Click");
        Sprite2 = this.GetChild("Sprite2Click");
        AllSpriteCloseBtn = this.GetChild("CloseBtn");

        ComfirmBtn = this.GetChild("ComfirmBtn");
        StartAdven = this.GetChild("StartAdven");

        FightIcon1 = this.GetChild("fightIcon1").asLoader;
        FightIcon2 = this.GetChild("fightIcon2").asLoader;
        TanHao = this.GetChild("tan");
        NoSpriteText = this.GetChild("NoSpriteText");

        spritecount = this.GetController("spritecount");
        listc = this.GetController("listc");

        Sprite1State = this.GetController("s1State");
        Sprite2State = this.GetController("s2State");

        Sprite1Star = this.GetController("s1Star");
        Sprite2Star = this.GetController("s2Star");

        ArrowController = this.GetController("arrowCtrl");
        ArrowController1 = this.GetController("arrowCtrl1");


    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        // Both back buttons discard the current selection through ChoosePanelClose.
        BackBtn.onClick.Add(delegate ()
        {
            ChoosePanelClose();
        });

        BackBtn1.onClick.Add(delegate ()
        {
            ChoosePanelClose();
        });

        Send.onClick.Add(OneKeySendSprite);

        Sprite1.onClick.Add(() =>
        {
            //调出全部精灵列表
            ShowAllSpritePanel();
        });

        Sprite2.onClick.Add(() =>
        {
            ShowAllSpritePanel();
        });

        AllSpriteCloseBtn.onClick.Add(delegate ()
        {
            // Closing the full list only hides it; picks made so far stay in selectSpriteNum.
            AllSpritePanel.visible = false;
        });

        ComfirmBtn.onClick.Add(OnClickComfirm);

        StartAdven.onClick.Add(OnClickStartAdven);

        MissionBtn.onClick.Add(delegate ()
        {
            listc.SetSelectedIndex(0);
        });

        AlreadyBtn.onClick.Add(delegate ()
        {
            listc.SetSelectedIndex(1);
        });

        // Scrolling either horizontal list updates its own arrow controller.
        AdventrueList.scrollPane.onScroll.Add(ArrowControl);

        AlreadyAdventrueList.scrollPane.onScroll.Add(ArrowControl1);

    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        BackBtn.onClick.Clear();
        BackBtn1.onClick.Clear();
        Send.onClick.Clear();
        Sprite1.onClick.Clear();
        Sprite2.onClick.Clear();
        ComfirmBtn.onClick.Clear();
    }

    public override void Init(object _obj)
    {
        // InitAdventrueList runs first and writes a new mission into every slot that reads 0
        // before InitList rescans the same slots; RefreshText reads them last.
        base.Init(null);
        InitAdventrueList();
        InitList();
        RefreshText();
    }


    //刷新当前冒险任务里面数量
    public void RefreshText()
    {

        //根据SaveManager里面的三个任务ID来判定当前冒险任务列表里面已经派遣精灵的数量
       
        int count = 0;
        // Points the shared adventureData at each of the three saved mission ids in turn and
        // counts those whose IsDoingAdven is set.
        for (int i = 0; i < 3; i++)
        {
            int missionID = Singleton<SaveManager>.Instance.GetMissionId(i);
            adventureData.missionID = missionID;
            if (adventureData.IsDoingAdven)
            {
                count++;
            }
        }
    }



    public void InitList()
    {
        missionIDList.Clear();
        notFightMission.Clear();
        FightMission.Clear();
        //刷新列表
        for (int i = 0; i < 3; i++)
        {
            int missionID = Singleton<SaveManager>.Instance.GetMissionId(i);
            // A slot id of 0 means the slot is empty; SetMissionData draws a mission for it and
            // adds the id to missionIDList itself, so both branches end up listing the slot.
            if (missionID == 0)
            {
                SetMissionData(i);
            }
            else
            {
                missionIDList.Add(missionID);
            }
        }

        // Splits the slot missions by IsDoingAdven into running and idle lists; this method
        // renders only the running ones.
        for (int i = 0; i < missionIDList.Count; i++)
        {
            tmp.missionID = missionIDList[i];
            if (tmp.IsDoingAdven)
            {
                FightMission.Add(missionIDList[i]);
            }
            else
            {
                notFightMission.Add(missionIDList[i]);
            }
        }

        // Each rendered item is bound to the running mission at the same index; assigning numItems
        // renders them.
        AlreadyAdventrueList.itemRenderer = (int index, GObject item) =>
        {
            AdventureItem AdItem = (AdventureItem)item;
            AdItem.SetData(this, FightMission[index]);
        };
        AlreadyAdventrueList.numItems = FightMission.Count;

        debug.log("初始化精灵已冒险任务列表完成");
    }

    public void InitAdventrueList()
    {
        missionIDList.Clear();
        notFightMission.Clear();
        FightMission.Clear();
        //刷新列表
        for (int i = 0; i < 3; i++)
        {
            int missionID = Singleton<SaveManager>.Instance.GetMissionId(i);
            if (missionID == 0)
            {
                SetMissionData(i);
            }
            else
            {
                missionIDList.Add(missionID);
            }
        }

        for (int i = 0; i < missionIDList.Count; i++)
        { 
            tmp.missionID = missionIDList[i];
            if (tmp.IsDoingAdven)
            {
                FightMission.Add(missionIDList[i]);
            }
            else
            {
                notFightMission.Add(missionIDList[i]);
            }
        }


        // Idle missions fill AdventrueList; OnClickStartAdven later moves the started item out of
        // it into AlreadyAdventrueList.
        AdventrueList.itemRenderer = (int index, GObject item) =>
        {
            AdventureItem AdItem = (AdventureItem)item;
            AdItem.SetData(this, notFightMission[index]);
        };
        AdventrueList.numItems = notFightMission.Count;
        
        debug.log("初始化精灵冒险任务列表完成");
    }



    public void RemoveFightListItem(int missionId)
    {
        // Removes only the first child bound to missionId; nothing changes when none matches.
        for (int i = 0; i < AlreadyAdventrueList.GetChildren().Length; i++)
        {
            AdventureItem item = (AdventureItem)AlreadyAdventrueList.GetChildAt(i);
            if (item.advenData.missionID == missionId)
            {
                AlreadyAdventrueList.RemoveChildAt(i);
                break;
            }
        }
    }

    public void RefreshGanTanHao()//刷新感叹号状态
    {
        //感叹号主界面已经冒险列表
        if (AlreadyAdventrueList.GetChildren().Length != 0)
        {
            for (int i = 0; i < AlreadyAdventrueList.GetChildren().Length; i++)
            {
                AdventureItem item = (AdventureItem)AlreadyAdventrueList.GetChildAt(i);
                if (item.missionStateController.selectedIndex == 1)
                {
                    this.TanHao.visible = true;
                    GameUtils.SpriteUi.advenflag.visible = true;
                    return;
                }
            }
        }


        this.TanHao.visible = false;
        GameUtils.SpriteUi.advenflag.visible = false;
        

    }


    public void SetPanelData(int missionID)
    {
        // Opens the chooser for one mission: clears both sprite slots, makes the mission current,
        // and sets NeedSpriteNum and the spritecount layout from AwardCount (2 gives two slots,
        // anything else one).
        Sprite1State.SetSelectedIndex(0);
        Sprite2State.SetSelectedIndex(0);
        spritecount.SetSelectedIndex(0);
        ChooseSpritePanel.visible = true;
        adventureData.missionID = missionID;
        curMissionID = missionID;
        CSV.SpriteMissionAward.line Award = CSV.SpriteMissionAward.getline(adventureData.Award1ID);
        if (adventureData.AwardCount == 2)
        {
            spritecount.SetSelectedIndex(1);
            Award = CSV.SpriteMissionAward.getline(adventureData.Award2ID);
            NeedSpriteNum = 2;
        }
        else
        {
            spritecount.SetSelectedIndex(0);
            NeedSpriteNum = 1;
        }

        // AwardTime values 6, 9 and 12 set the duration text; any other value leaves the previous
        // text in place.
        switch (adventureData.AwardTime)
        {
            case 6:
                AdvenTime.text = "6:00:00";
                break;
            case 9:
                AdvenTime.text = "9:00:00";
                break;
            case 12:
                AdvenTime.text = "12:00:00";
                break;
        }


    }

    private void SetMissionData(int index)
    {

        // Draws a mission for save slot index and its reward shape. One roll r in [0, 1) picks the
        // award count against cumulative thresholds: with award2rate 0.2 and award1rate 0.7, r 0.1
        // gives 2, r 0.5 gives 1 and r 0.9 gives 0.
        int missionID = GetMissionID();
        missionData = CSV.SpriteMission.getline(missionID);
        int award = 0;
        float Random = this.GetRandomFloat();
        if (Random >= 0 && Random < missionData.award2rate)
        {
            award = 2;
        }
        else if (Random >= missionData.award2rate && Random < missionData.award1rate)
        {
            award = 1;
        }

        adventureData.missionID = missionID;
        adventureData.AwardCount = award;
        // A second roll picks the time the same way from the 12, 9 and 6 thresholds in that order;
        // a roll past the last one leaves AwardTime as it was. Two-award missions draw both award
        // ids independently for that time, so they may be equal.
        if (award == 2)
        {
            float Random1 = this.GetRandomFloat();
            if (Random1 >= 0 && Random1 < missionData.award2time12rate)
            {
                adventureData.AwardTime = 12;
            }
            else if (Random1 >= missionData.award2time12rate && Random1 < missionData.award2time9rate)
            {
                adventureData.AwardTime = 9;
            }
            else if (Random1 >= missionData.award2time9rate && Random1 < missionData.award2time6rate)
            {
                adventureData.AwardTime = 6;
            }
            adventureData.Award1ID = GetAwardID(adventureData.AwardTime);
            adventureData.Award2ID = GetAwardID(adventureData.AwardTime);
        }
        else if (award == 1)
        {
            float Random1 = this.GetRandomFloat();
            if (Random1 >= 0 && Random1 < missionData.award1time12rate)
            {
                adventureData.AwardTime = 12;
            }
            else if (Random1 >= missionData.award1time12rate && Random1 < missionData.award1time9rate)
            {
                adventureData.AwardTime = 9;
            }
            else if (Random1 >= missionData.award1time9rate && Random1 < missionData.award1time6rate)
            {
                adventureData.AwardTime = 6;
            }
            adventureData.Award1ID = GetAwardID(adventureData.AwardTime);
        }

        // Every branch, including award 0 where no time or award ids are set, records the mission
        // in missionIDList and writes it to the save slot.
        missionIDList.Add(missionID);
        Singleton<SaveManager>.Instance.SetMissionId(index, missionID);
    }

    private int GetAwardID(int AwardTime)
    {
        // Collects the id of every SpriteMissionAward row whose time column equals AwardTime and
        // returns one at random; at least one row must match, because the pick indexes the
        // collected list.
        List<int> ID = new List<int>();
        ID.Clear();
        int Length = CSV.SpriteMissionAward.Instance().num();

        for (int i = 0; i < Length; i++)
        {
            int id = int.Parse(CSV.SpriteMissionAward.Instance().get(i, "time"));
            if (id == AwardTime)
            {
                string ID_id = CSV.SpriteMissionAward.Instance().get(i, "id");
                ID.Add(int.Parse(ID_id));
            }
        }

        int index = Random.Next(0, ID.Count);
        return ID[index];
    }

    private int GetMissionID()
    {
        // Redraws until the id is in none of the three saved slots, keeping a new mission distinct
        // from those already held; the table needs more ids than occupied slots for the loop to
        // end.
        int missionID = RandomMissionID();
        while (IsHaveSameID(missionID))
        {
            missionID = RandomMissionID();
        }
        return missionID;
    }

    /// <summary>
    /// 判定是否存在相同的任务ID
    /// </summary>
    /// <returns></returns>
    private bool IsHaveSameID(int missionID)
    {
        // Compares against the saved slot ids, including slots still at 0.
        for (int i = 0; i < 3; i++)
        {
            int id = Singleton<SaveManager>.Instance.GetMissionId(i);
            if (id == missionID)
            {
                return true;
            }
        }

        return false;
    }

    private int RandomMissionID()
    {
        // Picks a row index uniformly in [0, num) and returns that row's id column, not the index.
        int length = CSV.SpriteMission.Instance().num();

        int index = Random.Next(0, length);


        string id = CSV.SpriteMission.Instance().get(index, "id");
        int AwardID = int.Parse(id);
        return AwardID;
    }

    private float GetRandomFloat()
    {
        // Value in [0, 1), compared against the table's rate thresholds.
        var t = (float)Random.NextDouble();
        return t;
    }



    private void OneKeySendSprite()
    {
        // isClickedOneKey blocks a second auto-pick until the chooser closes or the full sprite
        // list is opened, both of which clear it.
        if (isClickedOneKey)
        {
            GameUtils.ShowTips("精灵已就位，请点击开始寻宝");
            return;
        }
        isClickedOneKey = true;
        spirteIdList.Clear();
        finalSelect.Clear();
        // Auto-picks the first NeedSpriteNum sprites among ids 1 to 10 that are owned, not
        // fighting, not on an adventure and not yet picked; with two needed and ids 2, 5 and 7
        // owned but 2 fighting, it picks 5 then 7.
        for (int i = 0; i < NeedSpriteNum; i++)
        {
            for (int spriteid = 1; spriteid <= 10; spriteid++)
            {
                if (Singleton<SaveManager>.Instance.IsHaveSprite(spriteid)
                    && !Singleton<SaveManager>.Instance.IsSpriteFight(spriteid)
                    && !Singleton<SaveManager>.Instance.IsSpriteAdven(spriteid)
                    && !spirteIdList.Contains(spriteid)
                    )
                {
                    spirteIdList.Add(spriteid);
                    break;
                }
            }

        }

        // Finding no sprite stops here; a two-sprite mission with only one found stops at the next
        // check.
        if (spirteIdList.Count <= 0)
        {
            GameUtils.ShowTips("没有足够的精灵，无法进行寻宝活动");
            return;
        }


        SpriteData spriteData = new SpriteData();

        if (NeedSpriteNum == 2)
        {
            if (spirteIdList.Count < 2)
            {
                GameUtils.ShowTips("没有足够的精灵，无法进行寻宝活动");
                return;
            }


            // spriteData is read back for id, level and stage after SpriteNum is set, filling slot
            // 2; the two icons are placed at x 505 and 688.
            spriteData.SpriteNum = spirteIdList[1];
            CSV.SpriteInfo.line info = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());
            Sprite2Level.text = string.Format("LV.{0}", spriteData.Level);
            FightIcon2.url = IconManager.GetUrlByFairyAtals(info.atlas, info.icon);
            FightIcon1.position = new Vector3(505, 250, 0);
            FightIcon2.position = new Vector3(688, 250, 0);
            // The second sprite is added first, so finalSelect ends as [second, first] here,
            // unlike OnClickComfirm.
            finalSelect.Add(spirteIdList[1]);
            Sprite2State.SetSelectedIndex(1);
            Sprite2Star.SetSelectedIndex(spriteData.Stage);
        }


        spriteData.SpriteNum = spirteIdList[0];
        CSV.SpriteInfo.line info1 = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());
        Sprite1Level.text = string.Format("LV.{0}", spriteData.Level);

        finalSelect.Add(spirteIdList[0]);

        FightIcon1.url = IconManager.GetUrlByFairyAtals(info1.atlas, info1.icon);
        // A lone sprite is placed at x 596, between the two-slot positions.
        if (NeedSpriteNum == 1)
        {
            FightIcon1.position = new Vector3(596, 250, 0);
        }
        Sprite1State.SetSelectedIndex(1);
        Sprite1Star.SetSelectedIndex(spriteData.Stage);

    }



    private void ShowAllSpritePanel()
    {
        // Opening the full list cancels an auto-pick. The list is built only once per chooser
        // session from ids 1 to 10 that are owned and free; later openings reuse it.
        isClickedOneKey = false;
        if (!isInit)
        {
            isInit = true;
            spriteNum.Clear();
            for (int i = 1; i <= 10; i++)
            {
                if (Singleton<SaveManager>.Instance.IsHaveSprite(i) && !Singleton<SaveManager>.Instance.IsSpriteFight(i)
                    && !Singleton<SaveManager>.Instance.IsSpriteAdven(i))
                {
                    spriteNum.Add(i);
                }
            }


            ChooseList.itemRenderer = (int index, GObject item) =>
            {
                SendSpriteItem sendItem = (SendSpriteItem)item;
                sendItem.SetData(this, spriteNum[index]);
            };
            ChooseList.numItems = spriteNum.Count;
        }

        AllSpritePanel.visible = true;
        // NoSpriteText appears when every chooser item is hidden, and also when the list has no
        // items.
        if (CheckIsAllHide())
        {
            NoSpriteText.visible = true;
        }
        else
        {
            NoSpriteText.visible = false;
        }


    }

    public void OnSendSpriteItemClickAdd(int spriteNum)
    {
        // Add and minus keep SelectedSpriteNum and selectSpriteNum in step and then re-render
        // ChooseList for the new count.
        SelectedSpriteNum++;
        selectSpriteNum.Add(spriteNum);
        RefreshAllSpriteList();

    }

    public void OnSendSpriteItemClickMinus(int spriteNum)
    {
        SelectedSpriteNum--;
        selectSpriteNum.Remove(spriteNum);
        RefreshAllSpriteList();
    }


    private void RefreshAllSpriteList()
    {

        // Reaching NeedSpriteNum re-renders every item with its choose icon hidden; below it, the
        // icons come back. Assigning numItems reruns the renderer for every item.
        if (SelectedSpriteNum == NeedSpriteNum)
        {

            ChooseList.itemRenderer = (int index, GObject item) =>
            {
                SendSpriteItem sendItem = (SendSpriteItem)item;
                sendItem.HideChooseIcon();
            };
            ChooseList.numItems = spriteNum.Count;
        }
        else
        {
            ChooseList.itemRenderer = (int index, GObject item) =>
            {
                SendSpriteItem sendItem = (SendSpriteItem)item;
                sendItem.ShowChooseIcon();
            };
            ChooseList.numItems = spriteNum.Count;
        }


        if (CheckIsAllHide())
        {
            NoSpriteText.visible = true;
        }
        else
        {
            NoSpriteText.visible = false;
        }

    }

    /// <summary>
    /// 选择精灵列表是否全部隐藏
    /// </summary>
    /// <returns></returns>
    private bool CheckIsAllHide()
    {
        GObject[] objects;
        objects = ChooseList.GetChildren();

        // Returns false on the first visible child; with no children it returns true.
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].visible == true)
                return false;
        }

        return true;
    }

    private void OnClickComfirm()
    {

        // Needs at least one pick. Slot 1 takes the first pick at the single-sprite position; a
        // second pick fills slot 2 and moves both icons to the two-slot positions, leaving
        // finalSelect in pick order.
        if (selectSpriteNum.Count <= 0)
        {
            GameUtils.ShowTips("你还没有选择任何精灵");
            return;
        }
        finalSelect.Clear();
        SpriteData spriteData = new SpriteData();

        spriteData.SpriteNum = selectSpriteNum[0];
        CSV.SpriteInfo.line info = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());
        Sprite1Level.text = string.Format("LV.{0}", spriteData.Level);
        FightIcon1.url = IconManager.GetUrlByFairyAtals(info.atlas, info.icon);
        FightIcon1.position = new Vector3(596, 250, 0);
        finalSelect.Add(selectSpriteNum[0]);
        Sprite1State.SetSelectedIndex(1);
        Sprite1Star.SetSelectedIndex(spriteData.Stage);
        if (selectSpriteNum.Count == 2)
        {

            spriteData.SpriteNum = selectSpriteNum[1];
            info = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());
            Sprite2Level.text = string.Format("LV.{0}", spriteData.Level);
            FightIcon2.url = IconManager.GetUrlByFairyAtals(info.atlas, info.icon);
            FightIcon1.position = new Vector3(505, 250, 0);
            FightIcon2.position = new Vector3(688, 250, 0);
            finalSelect.Add(selectSpriteNum[1]);
            Sprite2State.SetSelectedIndex(1);
            Sprite2Star.SetSelectedIndex(spriteData.Stage);
        }


        AllSpritePanel.visible = false;



    }

    private void OnClickStartAdven()
    {
        ad.missionID = curMissionID;

        // Stops when fewer creatures were picked than the mission needs; every mission needs at least one.
        if ((ad.AwardCount == 2 && finalSelect.Count < 2) || finalSelect.Count < 1)
        {
            GameUtils.ShowTips("没有足够的精灵，无法进行寻宝活动");
            return;
        }

        // Each picked sprite is saved against the current mission before its item moves.
        for (int i = 0; i < finalSelect.Count; i++)
        {
            Singleton<SaveManager>.Instance.SetFightAdven(finalSelect[i], curMissionID);
        }

        // Finds the started mission's item in AdventrueList and adds it to AlreadyAdventrueList;
        // FairyGUI's AddChild takes a child out of its current parent, so the item is moved, not
        // copied.
        GObject[] objects = AdventrueList.GetChildren();

        for (int i = 0; i < objects.Length; i++)
        {
            AdventureItem item = (AdventureItem)objects[i];
            if (item.advenData.missionID == curMissionID)
            {
                itemTmp = AdventrueList.GetChildAt(i);
                AlreadyAdventrueList.AddChild(itemTmp);
                tar = (AdventureItem)itemTmp;
                break;
            }
        }

        ad.IsDoingAdven = true;
        // After a one-key pick of two, finalSelect[0] is the second sprite found, so that sprite
        // becomes sprite 1 here.
        ad.AdvenSprite1Num = finalSelect[0];
        if (ad.AwardCount == 2)
        {
            ad.AdvenSprite2Num = finalSelect[1];
        }

        // RefreshAlreadyList is subscribed before the save call so it is in place when
        // doneSaveTime fires; it unsubscribes itself, so it runs once per start.
        TimeNet.ins.doneSaveTime += this.RefreshAlreadyList;
        TimeNet.ins.SaveStartTime(curMissionID);


        // Closing resets the selection state, including finalSelect, after the values above have
        // been read.
        ChoosePanelClose();
        ChooseSpritePanel.visible = false;
    }

    //刷新已就位的副本列表
    private void RefreshAlreadyList()
    {
        GObject[] objects = AlreadyAdventrueList.GetChildren();



        // Calls DoAdven on every running item, not only the one just started.
        for (int i = 0; i < objects.Length; i++)
        {
            AlreadyItem = (AdventureItem)objects[i];
            AlreadyItem.DoAdven();
        }

        RefreshText();



        TimeNet.ins.doneSaveTime -= this.RefreshAlreadyList;
    }

    private void ChoosePanelClose()
    {
        // Resets everything a chooser session accumulates: the one-key and list-built flags, the
        // pick count and lists, and both icons.
        ChooseSpritePanel.visible = false;
        isClickedOneKey = false;
        isInit = false;
        SelectedSpriteNum = 0;
        FightIcon1.url = null;
        FightIcon2.url = null;
        selectSpriteNum.Clear();
        finalSelect.Clear();
    }

    private void ArrowControl()
    {
        // Fewer than three items sets arrow state 3 and skips the scroll checks. Otherwise state 0
        // is at the left end (percX 0), 1 at the right end (percX 1) and 2 in between; for
        // example, percX 0.4 gives 2.
        if (AdventrueList.numChildren <= 2)
        {
            ArrowController.SetSelectedIndex(3);
            return;
        }



        if (AdventrueList.scrollPane.percX <= 0)
        {
            ArrowController.SetSelectedIndex(0);
        }
        else if (AdventrueList.scrollPane.percX > 0 && AdventrueList.scrollPane.percX < 1)
        {
            ArrowController.SetSelectedIndex(2);
        }
        else
        {
            ArrowController.SetSelectedIndex(1);
        }

    }


    private void ArrowControl1()
    {
        // Same arrow rule as ArrowControl, applied to the running list and its own controller.
        if (AlreadyAdventrueList.numChildren <= 2)
        {
            ArrowController1.SetSelectedIndex(3);
            return;
        }
        if (AlreadyAdventrueList.scrollPane.percX <= 0)
        {
            ArrowController1.SetSelectedIndex(0);
        }
        else if (AlreadyAdventrueList.scrollPane.percX > 0 && AlreadyAdventrueList.scrollPane.percX < 1)
        {
            ArrowController1.SetSelectedIndex(2);
        }
        else
        {
            ArrowController1.SetSelectedIndex(1);
        }
    }

}

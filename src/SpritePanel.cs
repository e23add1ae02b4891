/*
 * Drives the sprite screen. InitList builds the rows of sprite slots from save data and clicks the
 * first owned sprite. UpdateAttr then fills every detail widget for the chosen SpriteData and
 * reloads its Spine model. CurData and data, set by UpdateAttr, are shared by the arrow,
 * stage-info and feeding handlers, so those handlers need a sprite to have been shown first. Arrow
 * clicks step curSpriteStage and rebuild the model without touching CurData. The feeding buttons
 * change CurData's exp and level, write the new item count, and trigger the click on that sprite's
 * slot again.
 */
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using Spine.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SpritePanel : UISubPanel
{
    private GObject t_SpriteName;

    /// <summary>
    /// Rows of the attribute block: each row holds up to two positive stats, and the last row
    /// always holds the skill text.
    /// </summary>
    private GList m_AttrList;
    private GObject m_Skill1InfoBtn;
    private GObject m_Skill2InfoBtn;
    private GObject m_Skill3InfoBtn;
    private GObject t_SkillInfo;

    private GObject Stage1;
    private GObject Stage3;
    private GObject Stage5;
    private GObject StageInfoText;

    /// <summary>
    /// Grid of sprite slots, three per row: owned and composable sprites first, then an empty
    /// separator row, then the rest.
    /// </summary>
    private GList m_HaveList;

    private GObject StoryBtn;
    private GObject StoryText;

    private GObject LevelText;
    private GObject StageText;

    private GObject SpriteSpine;

    private GoWrapper wrapper;

    private GObject LeftArw;
    private GObject RightArw;
    private GObject StageModelText;

    private GProgressBar CommonProgress;
    private GProgressBar OnlyProgress;
    private GObject HaveCommonPieceText;
    private GObject CountPieceText;
    private GProgressBar ExpProgress;

    private GObject FoodText;
    private GObject EatFoodBtn;
    private GObject EatAllBtn;

    private GObject BtnMask;

    /// <summary>
    /// Page states picked by index: StageController 1 shows the stage-skill popup and 0 hides it,
    /// and InfoController switches between attributes and story. SkillController follows the stage
    /// (0, 1 or 2), or is 3 when nothing is owned.
    /// </summary>
    Controller StageController;
    Controller InfoController;
    Controller SpriteTypeController;
    Controller StarController;
    Controller SkillController;
    Controller NonSpriteController;
    Controller ArrowController;

    /// <summary>
    /// Formatted stat lines rebuilt by UpdateAttr; only stats above zero are added, so it holds
    /// zero to four entries.
    /// </summary>
    private List<string> attrInfo = new List<string>();

    /// <summary>
    /// Table row of the sprite currently shown, looked up by UpdateAttr from SpriteID; its exp,
    /// showpath and SpriteNum feed the feeding and model code.
    /// </summary>
    public CSV.SpriteInfo.line data;
    /// <summary>
    /// Row last read by ShowStageInfo for the pressed stage icon.
    /// </summary>
    public CSV.SpriteInfo.line tmpData;
    /// <summary>
    /// Scratch object that InitList reuses for every unowned number, reading its SpriteID and Piece
    /// after setting SpriteNum.
    /// </summary>
    private SpriteData CheckData = new SpriteData();
    /// <summary>
    /// True while the attribute page is shown; StoryPageController flips it on each press.
    /// </summary>
    private bool isShowProperty = true;

    /// <summary>
    /// Callback run by UpdateAttr each time a sprite is shown, after the model is placed.
    /// </summary>
    public Action UnSelect;
    /// <summary>
    /// Sprite passed to the last UpdateAttr; the feeding handlers change its Exp and Level on this
    /// same object.
    /// </summary>
    SpriteData CurData;

    public int curNeedComposeSpriteNum;

    private int lastIndex;

    /// <summary>
    /// Spine model currently in the holder; it is destroyed before each reload.
    /// </summary>
    GameObject model;

    SkeletonAnimation modelAnimator;

    /// <summary>
    /// Stage whose model is on screen; it starts at the sprite's own stage and the arrow buttons
    /// move it within 1 to 5.
    /// </summary>
    public int curSpriteStage = 1;//当前形态

    public FguiWrapper m_LevelUpeff;
    public FguiWrapper m_StarUpeff;
    //喂养特效
    public FguiWrapper m_Eateff;

    /// <summary>
    /// Counts the composable sprites found during one InitList pass; reset to zero at the end of
    /// that pass because it is a field.
    /// </summary>
    private int pieceNum = 0;

    /// <summary>
    /// Binds every child and controller by its package name. All these fields stay null until this
    /// runs, so it must come before RegisterAllMessages, Init and every handler.
    /// </summary>
    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);

        t_SpriteName = GetChild("SpriteName");

        m_AttrList = GetChild("AttrList").asList;
        m_HaveList = GetChild("HaveList").asList;

        m_Skill1InfoBtn = GetChild("skill1Btn");
        m_Skill2InfoBtn = GetChild("skill2Btn");
        m_Skill3InfoBtn = GetChild("skill3Btn");
        t_SkillInfo = GetChild("skillInfo");

        Stage1 = GetChild("Stage1");
        Stage3 = GetChild("Stage3");
        Stage5 = GetChild("Stage5");
        StageInfoText = GetChild("StageInfo");

        LeftArw = GetChild("LeftArrowBtn");
        RightArw = GetChild("RightArrowBtn");

        StageModelText = GetChild("StageModelText");

        HaveCommonPieceText = GetChild("HaveCommonCount");
        CountPieceText = GetChild("CountPieceText");

        CommonProgress = GetChild("CommonPiece").asProgress;
        OnlyProgress = GetChild("OnlyPiece").asProgress;
        ExpProgress = GetChild("ExpProgress").asProgress;

        StoryBtn = GetChild("StoryBtn");
        StoryText = GetChild("StoryText");
        LevelText = GetChild("LevelText");
        StageText = GetChild("StageText");
        SpriteSpine = GetChild("sprite");
        FoodText = GetChild("FoodCount");
        EatFoodBtn = GetChild("EatFoodBtn");
        EatAllBtn = GetChild("EatAllBtn");

        BtnMask = GetChild("Mask");

        StageController = GetController("StageConrl");
        InfoController = GetController("info");
        SpriteTypeController = GetController("st");
        StarController = GetController("starc");
        SkillController = GetController("skill");
        NonSpriteController = GetController("nosprite");
        ArrowController = GetController("arrowCtrl");

        //升级特效
        m_LevelUpeff = new FguiWrapper(GetChild("LevelUpeff").asGraph, "vfx_petShengJi");
        // Each FguiWrapper pairs a graph holder with an effect name; the feeding handlers play it
        // through GameUtils.PlayUiEffect by reference.
        m_StarUpeff = new FguiWrapper(GetChild("StarUpeff").asGraph, "vfx_petShengXing_bianshen");
        m_Eateff = new FguiWrapper(GetChild("Eateff").asGraph, "vfx_pe_KouLiang");
    }

    /// <summary>
    /// Hooks the arrows, both feeding buttons and the grid's scroll event; the stage icons and the
    /// story button are hooked in Init instead.
    /// </summary>
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        LeftArw.onClick.Add(OnLeftAroClik);
        RightArw.onClick.Add(OnRightAroClik);
        EatFoodBtn.onClick.Add(DoEatFood);
        EatAllBtn.onClick.Add(DoEatAll);

        // Re-evaluates the scroll arrows on every scroll of the slot grid.
        m_HaveList.scrollPane.onScroll.Add(ArrowControl);
    }

    /// <summary>
    /// Clears the click lists of the four buttons hooked in RegisterAllMessages.
    /// </summary>
    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();

        LeftArw.onClick.Clear();
        EatFoodBtn.onClick.Clear();
        EatAllBtn.onClick.Clear();
        RightArw.onClick.Clear();
    }



    /// <summary>
    /// Builds the slot grid, then hooks press-and-hold on the three stage icons: touch begin shows
    /// that stage's skill text and touch end hides it.
    /// </summary>
    public override void Init(object _obj)
    {
        base.Init(null);


        InitList();

        Stage1.onTouchBegin.Add(() =>
        {
            ShowStageInfo(1);
        });
        Stage3.onTouchBegin.Add(() =>
        {
            ShowStageInfo(3);
        });
        Stage5.onTouchBegin.Add(() =>
        {
            ShowStageInfo(5);
        });
        Stage1.onTouchEnd.Add(() =>
        {
            HideStageInfo();
        });
        Stage3.onTouchEnd.Add(() =>
        {
            HideStageInfo();
        });
        Stage5.onTouchEnd.Add(() =>
        {
            HideStageInfo();
        });

        StoryBtn.onClick.Add(()=> 
        {
            StoryPageController();
        });

        // FoodText holds the live count of item 70001; DoEatFood and DoEatAll parse it back, so it
        // must be set before either button is used.
        FoodText.text = GameUtils.ItemMgr.GetItemCount(70001).ToString();
        RefreshText();
    }

    /// <summary>
    /// Rebuilds the grid, which clicks the first owned sprite again, and re-reads both item counts.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        InitList();

        FoodText.text = GameUtils.ItemMgr.GetItemCount(70001).ToString();

        RefreshText();
    }

    /// <summary>
    /// A count of -1 from GetItemCount is shown as 0, as in UpdateAttr's progress bars.
    /// </summary>
    public void RefreshText()
    {
        int commonNum = GameUtils.ItemMgr.GetItemCount(70706310);
        HaveCommonPieceText.text = string.Format("万能碎片数量：{0}", commonNum == -1 ? "0" : commonNum.ToString());
    }

    /// <summary>
    /// 精灵头像为解锁状态是需要刷新头像
    /// </summary>
    public void RefreshItemState()
    {
        // Each child of the grid is a SpriteItem row; ResetState runs on all of them, including
        // the empty separator row.
        for (int i = 0; i < m_HaveList.numChildren; i++)
        {
            SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(i);
            item.ResetState();
        }
    }

    /// <summary>
    /// 加载精灵属性
    /// </summary>
    /// <param name="sprite"></param>
    public void UpdateAttr(SpriteData sprite)
    {
        // Stored first so the later handlers see this sprite; data is the table row for its
        // SpriteID.
        CurData = sprite;

        data = CSV.SpriteInfo.getline(sprite.SpriteID.ToString());
        curSpriteStage = sprite.Stage;
        StarController.SetSelectedIndex(sprite.Stage);

        // The model loaded below is the sprite's own stage, so the label reads current form; arrow
        // clicks replace it.
        StageModelText.text = "当前形态";        

        NonSpriteController.SetSelectedIndex(1);

        //精灵作战界面 角色拥有精灵和未拥有精灵是进行不同资源的获取
        if (Singleton<SaveManager>.Instance.IsHaveSprite(CurData.SpriteNum))
        {
            // Owned: CommonProgress adds the common pieces to the sprite's own pieces. For
            // example, Piece 12, a common count of 5 and LevelUpCount 30 give the text 17/30; a
            // count of -1 counts as 0.
            BtnMask.visible = false;
            CommonProgress.max = data.LevelUpCount;
            int commonNum = GameUtils.ItemMgr.GetItemCount(70706310);
            CommonProgress.value = sprite.Piece + (commonNum == -1 ? 0 : commonNum);
            OnlyProgress.max = data.LevelUpCount;
            OnlyProgress.value = sprite.Piece;
            CountPieceText.text = string.Format("{0}/{1}", (sprite.Piece + (commonNum == -1 ? 0 : commonNum)).ToString(), data.LevelUpCount.ToString());
        }
        else
        {
            // Not owned: the mask covers the buttons and the common bar is emptied, so only the
            // sprite's own pieces show; sprite 10 always shows 0 pieces.
            BtnMask.visible = true;
            CommonProgress.max = 0;
            CommonProgress.value = 0;
            OnlyProgress.max = data.LevelUpCount;
            int piece = sprite.Piece;
            if (sprite.SpriteNum == 10)
            {
                piece = 0;
            }
            OnlyProgress.value = piece;
            CountPieceText.text = string.Format("{0}/{1}", piece.ToString(), data.LevelUpCount.ToString());
        }

        //拆除模型预制体
        if (model != null)
        {
            // Drops the previous model before loading, since the holder is pointed at a new
            // wrapper below.
            ObjLoadManager.DestroyObj(model, PoolType.Null);
        }

        //加载模型
        model = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites", PoolType.Null);
        // LoadObj creates the model at the origin; the prefab at showpath is expected to carry a
        // SkeletonAnimation, which the switch below writes to.
        modelAnimator = model.GetComponent<SkeletonAnimation>();

        //新增 控制形态特效显示
        switch (sprite.Stage)
        {
            // The stage picks the idle animation LvN_stand and the skill page: 0 for stages 1 and
            // 2, 1 for 3 and 4, and 2 for 5. Stages 2 to 5 also enable a child lvNEffect when the
            // prefab has one, and any other stage keeps the default animation.
            case 1:
                modelAnimator.AnimationName = "Lv1_stand";
                SkillController.SetSelectedIndex(0);
                break;
            case 2:                
                modelAnimator.AnimationName = "Lv2_stand";
                SkillController.SetSelectedIndex(0);
                if (model.transform.Find("lv2Effect") != null)
                {
                    model.transform.Find("lv2Effect").gameObject.SetActive(true);
                }
                break;
            case 3:
                modelAnimator.AnimationName = "Lv3_stand";
                SkillController.SetSelectedIndex(1);
                if (model.transform.Find("lv3Effect") != null)
                {
                    model.transform.Find("lv3Effect").gameObject.SetActive(true);
                }
                break;
            case 4:
                modelAnimator.AnimationName = "Lv4_stand";
                SkillController.SetSelectedIndex(1);
                if (model.transform.Find("lv4Effect") != null)
                {
                    model.transform.Find("lv4Effect").gameObject.SetActive(true);
                }
                break;
            case 5:
                modelAnimator.AnimationName = "Lv5_stand";
                SkillController.SetSelectedIndex(2);
                if (model.transform.Find("lv5Effect") != null)
                {
                    model.transform.Find("lv5Effect").gameObject.SetActive(true);
                }
                break;
        }

        // A new GoWrapper is made for each model. The fixed position and scale place the model in
        // the holder, with sprites 1 to 3 drawn at scale 75 and the rest at 95.
        wrapper = new GoWrapper(model);
        model.transform.position = new Vector3(32f, -38f, 0f);
        if( data.SpriteNum == 1 || data.SpriteNum == 2 || data.SpriteNum == 3)
        {
            model.transform.localScale = new Vector3(75f, 75f, 0f);
        }       
        else
        {
            model.transform.localScale = new Vector3(95f, 95f, 0f);
        }
        SpriteSpine.asGraph.SetNativeObject(wrapper);

        if (UnSelect != null)
        {
            UnSelect();
        }

        t_SpriteName.text = data.name;

        SpriteTypeController.SetSelectedIndex(data.type);
        LevelText.text = string.Format("LV.{0}", sprite.Level.ToString());
        StageText.text = string.Format("阶段+{0}", sprite.Stage.ToString());
        StoryText.text = data.story;

        // The exp bar runs from the sprite's exp up to the row's exp, which is also the amount one
        // level needs in the feeding handlers.
        ExpProgress.max = data.exp;
        ExpProgress.value = sprite.Exp;

        // Cleared on each call so stats from the previously shown sprite do not remain.
        attrInfo.Clear();

        // A stat is listed only when it is above zero, formatted as its name followed by a green
        // plus sign and value.
        if ((float)data.power > 0) {
            attrInfo.Add(string.Format("力量 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(data.power.ToString(), "#39ec0f")));
        }
        if ((float)data.agile > 0)
        {
            attrInfo.Add(string.Format("敏捷 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(data.agile.ToString(), "#39ec0f")));
        }
        if ((float)data.constitution > 0)
        {
            attrInfo.Add(string.Format("体力 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(data.constitution.ToString(), "#39ec0f")));
        }
        if ((float)data.element > 0)
        {
            attrInfo.Add(string.Format("智力 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(data.element.ToString(), "#39ec0f")));
        }

        // 每行显示两个属性
        int attrNum = attrInfo.Count / 2;    // 每行两个属性，取得一行两个属性的行数
        int remainder = attrInfo.Count % 2;  // 余数
        int attrIndex = 0;                // 属性下标
        int listNum = attrNum + remainder + 1;   // 包括一行技能
        int listIndex = 0;
        // The renderer is empty: numItems only creates the rows, which are then filled directly
        // through GetChildAt. For example, three stats give attrNum 1, remainder 1 and listNum 3,
        // so row 0 holds two stats, row 1 holds one and row 2 holds the skill text; no stats give
        // just the skill row.
        m_AttrList.itemRenderer = ((index, item) =>
        {

        });
        m_AttrList.numItems = listNum;
        // attrIndex advances twice per row, pairing the stats in the order power, agile,
        // constitution, element.
        for (int i = 0; i < attrNum; i++)
        {
            if (i < attrNum)
            {
                AttrItem item = (AttrItem)m_AttrList.GetChildAt(listIndex);
                item.SetData(2, attrInfo[attrIndex++], attrInfo[attrIndex++], string.Empty);
                listIndex++;
            }
        }
        if (remainder > 0)
        {
            AttrItem item = (AttrItem)m_AttrList.GetChildAt(listIndex);
            item.SetData(1, attrInfo[attrIndex], string.Empty, string.Empty);
            listIndex++;
        }
        // listIndex now points at the last row, which always gets the skill text through SetData
        // mode 0.
        AttrItem skillItem = (AttrItem)m_AttrList.GetChildAt(listIndex);
        skillItem.SetData(0, string.Empty, string.Empty, data.SkillInfo);

        // Hides the left arrow at stage 1 and the right arrow at stage 5 for the newly shown
        // stage.
        ArrowControll();
    }


    /// <summary>
    /// 刷新精灵战斗数据
    /// </summary>
    public void RefreshAllItem()
    {
        GObject[] objArr = m_HaveList.GetChildren();
        for (int i = 0; i < objArr.Length; i++)
        {
            SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(i);
            // A slot number of 0 marks an empty slot, so only filled slots are refreshed.
            if (item.Sprite1Num != 0)
            {
                item.SetSprite1Data();
            }
            if (item.Sprite2Num != 0)
            {
                item.SetSprite2Data();
            }
            if (item.Sprite3Num != 0)
            {
                item.SetSprite3Data();
            }
        }
    }


    /// <summary>
    /// 加载已拥有精灵列表
    /// </summary>
    public void InitList()
    {
        // 已拥有精灵
        List<int> haveSprite = new List<int>();
        // 未拥有精灵
        List<int> noSprite = new List<int>();

        // Numbers 1 to 10 are checked. An unowned sprite whose pieces reach its LevelUpCount is
        // inserted at the front of the owned list, except sprite 10, which never qualifies by
        // pieces.
        for (int i = 1; i <= 10; i++)
        {
            if (Singleton<SaveManager>.Instance.IsHaveSprite(i))
            {
                haveSprite.Add(i);
            }
            else
            {
                CheckData.SpriteNum = i;
                CSV.SpriteInfo.line spriteData = CSV.SpriteInfo.getline(CheckData.SpriteID);
                if (CheckData.Piece >= spriteData.LevelUpCount && i != 10)
                {
                    haveSprite.Insert(0, i);
                    pieceNum++;
                }
                else
                {
                    noSprite.Add(i);
                }
            }
        }
        // Moves the sprite returned by GetFightSpriteNum(0) to index pieceNum, just after the
        // composable entries, when fewer than three of those were found; with an empty list it is
        // added alone. For example, composable 4 and 7, owned 2 and 5, and fight sprite 5 give the
        // order 7, 4, 5, 2.
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
        {
            if (haveSprite.Count == 0)
            {
                haveSprite.Remove(Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
                haveSprite.Add(Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
            }
            else if (pieceNum < 3)
            {
                haveSprite.Remove(Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
                haveSprite.Insert(pieceNum, Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
            }
        }
        pieceNum = 0;
        // 每行三个图标显示
        float havetemp = (float)haveSprite.Count / 3;
        // Rows are counted from the decimal text of Count/3, and any nonzero first decimal digit
        // adds a partial row. For example, 7 sprites give 2.333333, so two full rows plus one
        // partial row; 6 give 2 with no partial row; 2 give 0.6666667, so one partial row only.
        string[] tempArray = havetemp.ToString(CultureInfo.InvariantCulture).Split('.');
        int addOne = 0;     // 是否占位显示图片
        int ismodInit = 0;  // 取后面余数初始化列表
        // ismodInit is the number left for the partial row (0, 1 or 2); when there is no full row
        // it is the whole count, for example 2 for two sprites.
        if ((int)havetemp * 3 > 0)
        {
            ismodInit = haveSprite.Count - (int)havetemp * 3;
        }
        else
        {
            ismodInit = haveSprite.Count;
        }
        // 余数是否为0，为0说明除限行数是整数,减少一行,然后重新算出余数加入后面一行,否则不减少一行
        if (tempArray.Length > 1)
        {
            if (int.Parse(tempArray[1][0].ToString()) > 0)
            {
                addOne++;
            }
        }
        int haveindex = 0;
        int haveListNum = (int)havetemp + addOne;


        // 未拥有精灵
        float notemp = (float)noSprite.Count / 3;
        // The same row arithmetic is applied to the unowned sprites.
        tempArray = notemp.ToString(CultureInfo.InvariantCulture).Split('.');
        addOne = 0;
        int notindex = 0;
        int ismodInit2 = 0;
        if ((int)notemp * 3 > 0)
        {
            ismodInit2 = noSprite.Count - (int)notemp * 3;
        }
        else
        {
            ismodInit2 = noSprite.Count;
        }
        if (tempArray.Length > 1)
        {
            if (int.Parse(tempArray[1][0].ToString()) > 0)
            {
                addOne++;
            }
        }
        int notListNum = (int)notemp + addOne;
        // Rows are laid out as full owned rows, a partial owned row, one empty separator row, full
        // unowned rows, then a partial unowned row, which adds up to the numItems set below.
        m_HaveList.itemRenderer = ((index, item) =>
        {

        });
        m_HaveList.numItems = haveListNum + notListNum + 1;   // 这个1防止最后行数图片没显示出来
        int listindex = 0;
        for (int i = 0; i < (int)havetemp; i++)
        {
            if (i < (int)havetemp)
            {
                SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(listindex);
                // SetData's second argument is the number of filled slots; each full row consumes
                // three list entries in order.
                item.SetData(this, 3, haveSprite[haveindex++], haveSprite[haveindex++], haveSprite[haveindex++]);
                listindex++;
            }
        }
        // The partial row gets one or two sprites, with 0 in the empty slots; an ismodInit of 0
        // adds no row.
        switch (ismodInit)
        {
            case 1:
                SpriteItem item1 = (SpriteItem)m_HaveList.GetChildAt(listindex);
                item1.SetData(this, 1, haveSprite[haveindex], 0, 0);
                listindex++;
                break;
            case 2:
                item1 = (SpriteItem)m_HaveList.GetChildAt(listindex);
                item1.SetData(this, 2, haveSprite[haveindex], haveSprite[haveindex + 1], 0);
                listindex++;
                break;
        }
        // The separator row carries no sprites and sits between the owned and unowned groups.
        SpriteItem nullItem = (SpriteItem)m_HaveList.GetChildAt(listindex);
        nullItem.SetData(this, 0, 0, 0, 0);
        listindex++;
        for (int i = 0; i < (int)notemp; i++)
        {
            if (i < (int)notemp)
            {
                SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(listindex);
                item.SetData(this, 3, noSprite[notindex++], noSprite[notindex++], noSprite[notindex++]);
            }
            // listindex advances after each full row, so the partial unowned row lands right after
            // them.
            listindex++;
        }
        switch (ismodInit2)
        {
            case 1:
                SpriteItem item2 = (SpriteItem)m_HaveList.GetChildAt(listindex);
                item2.SetData(this, 1, noSprite[notindex], 0, 0);
                break;
            case 2:
                item2 = (SpriteItem)m_HaveList.GetChildAt(listindex);
                item2.SetData(this, 2, noSprite[notindex], noSprite[notindex + 1], 0);
                break;
        }

        SpriteItem temp1 = (SpriteItem)m_HaveList.GetChildAt(0);
        if (temp1.Sprite1Num == 0)
        {
            temp1 = (SpriteItem)m_HaveList.GetChildAt(1);
        }
        // With no owned or composable sprite, the empty-state page and skill page 3 are shown and
        // nothing is selected.
        if (haveSprite.Count <= 0)
        {
            NonSpriteController.SetSelectedIndex(0);
            SkillController.SetSelectedIndex(3);
        }
        else
        {
            int spriteNum = 0;
            // Picks the first entry that is actually owned, skipping composable ones; if every
            // entry is composable, nothing is selected.
            for (int i = 0; i < haveSprite.Count; i++)
            {
                if (Singleton<SaveManager>.Instance.IsHaveSprite(haveSprite[i]))
                {
                    spriteNum = haveSprite[i];
                    break;
                }
            }
            if (spriteNum != 0)
            {
                NonSpriteController.SetSelectedIndex(1);
                GObject[] objArr = m_HaveList.GetChildren();
                // Triggers the click on the slot holding that sprite, checking slots 1 to 3 of
                // each row and stopping at the first match.
                for (int i = 0; i < objArr.Length; i++)
                {
                    SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(i);
                    if (item.Sprite1Num == spriteNum)
                    {
                        item.OnClickItem1();
                        break;
                    }
                    if (item.Sprite2Num == spriteNum)
                    {
                        item.OnClickItem2();
                        break;
                    }
                    if (item.Sprite3Num == spriteNum)
                    {
                        item.OnClickItem3();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only stages 1, 3 and 5 have icons. The skill text comes from row ComposeID(stage) of the
    /// current sprite, and any other stage reuses the last tmpData.
    /// </summary>
    public void ShowStageInfo(int stage) {

        switch (stage) {
            case 1:
                tmpData = CSV.SpriteInfo.getline(ComposeID(1).ToString());
                break;
            case 3:
                tmpData = CSV.SpriteInfo.getline(ComposeID(3).ToString());
                break;
            case 5:
                tmpData = CSV.SpriteInfo.getline(ComposeID(5).ToString());
                break;
        }

        StageInfoText.text = tmpData.SkillInfo;

        StageController.SetSelectedIndex(1);
    }

    public void HideStageInfo() {
        StageController.SetSelectedIndex(0);
    }

    public void StoryPageController() {
        if (isShowProperty)
        {
            isShowProperty = false;
            InfoController.SetSelectedIndex(1);
        }
        else {
            isShowProperty = true;
            InfoController.SetSelectedIndex(0);
        }
    }

    /// <summary>
    /// The arrows are hidden at the ends, so clicks keep curSpriteStage within 1 to 5; CurData is
    /// not changed.
    /// </summary>
    private void OnLeftAroClik() {
        curSpriteStage--;
        CreateSpriteModel();
        ArrowControll();
    }

    private void OnRightAroClik() {
        curSpriteStage++;
        CreateSpriteModel();
        ArrowControll();
    }

    /// <summary>
    /// Reloads the model for curSpriteStage as UpdateAttr does, but labels it as the stage-N form
    /// and leaves SkillController alone; x is 45 here against 32 in UpdateAttr. When the shown
    /// stage equals CurData.Stage, the label goes back to current form.
    /// </summary>
    private void CreateSpriteModel() {
        if (model != null)
        {
            ObjLoadManager.DestroyObj(model, PoolType.Null);
        }

        model = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites", PoolType.Null);
        modelAnimator = model.GetComponent<SkeletonAnimation>();

        //新增 控制形态特效显示
        switch (curSpriteStage)
        {
            case 1:
                modelAnimator.AnimationName = "Lv1_stand";
                StageModelText.text = "1阶形态";
                break;
            case 2:
                modelAnimator.AnimationName = "Lv2_stand";
                StageModelText.text = "2阶形态";
                if (model.transform.Find("lv2Effect") != null)
                {
                    model.transform.Find("lv2Effect").gameObject.SetActive(true);
                }
                break;
            case 3:
                modelAnimator.AnimationName = "Lv3_stand";
                StageModelText.text = "3阶形态";
                if (model.transform.Find("lv3Effect") != null)
                {
                    model.transform.Find("lv3Effect").gameObject.SetActive(true);
                }
                break;
            case 4:
                modelAnimator.AnimationName = "Lv4_stand";
                StageModelText.text = "4阶形态";
                if (model.transform.Find("lv4Effect") != null)
                {
                    model.transform.Find("lv4Effect").gameObject.SetActive(true);
                }
                break;
            case 5:
                modelAnimator.AnimationName = "Lv5_stand";
                StageModelText.text = "5阶形态";
                if (model.transform.Find("lv5Effect") != null)
                {
                    model.transform.Find("lv5Effect").gameObject.SetActive(true);
                }
                break;
        }

        wrapper = new GoWrapper(model);
        model.transform.position = new Vector3(45f, -38f, 0f);
        if (data.SpriteNum == 1 || data.SpriteNum == 2 || data.SpriteNum == 3)
        {
            model.transform.localScale = new Vector3(75f, 75f, 0f);
        }
        else
        {
            model.transform.localScale = new Vector3(95f, 95f, 0f);
        }
        SpriteSpine.asGraph.SetNativeObject(wrapper);

        if (CurData.Stage == curSpriteStage) {
            StageModelText.text = "当前形态";
        } 
    }
   
    /// <summary>
    /// 切换形态条件
    /// </summary>
    private void ArrowControll() {
        LeftArw.visible = true;
        RightArw.visible = true;
        if (curSpriteStage == 1) {
            LeftArw.visible = false;
        }
        if (curSpriteStage == 5) {
            RightArw.visible = false;
        }
    }

    /// <summary>
    /// Builds the table key from the shown sprite and a stage. For example, SpriteNum 3 and stage 5
    /// give 1000000 + 30000 + 500 + 1 = 1030501, which is passed to getline as text.
    /// </summary>
    private int ComposeID(int Stage) {
        return 1000000 + CurData.SpriteNum * 10000 + Stage * 100 + 1;
    }

    /// <summary>
    /// 喂养一次
    /// </summary>
    private void DoEatFood() {
        // Unowned sprites cannot be fed; UpdateAttr also shows the button mask for them.
        if (!Singleton<SaveManager>.Instance.IsHaveSprite(CurData.SpriteNum))
        {
            return;
        }

        // The count is parsed from FoodText rather than re-read from ItemMgr, so FoodText must
        // hold a plain integer.
        int haveFood = int.Parse(FoodText.text);
        if (haveFood > 0)
        {
            GameUtils.PlayUiEffect(ref m_Eateff);
            // One feeding gives 30 exp and at most one level. For example, exp 80 of 100 becomes
            // 110, then 10, with the level raised by one.
            CurData.Exp += 30;
            haveFood--;
            // The new count is written to ItemMgr before the label is updated, and the achievement
            // system is told of each level gained.
            GameUtils.ItemMgr.SetItemCount(70001, haveFood);
            if (CurData.Exp >= data.exp)
            {
                CurData.Exp -= data.exp;
                CurData.Level++;
                GameUtils.PlayUiEffect(ref m_LevelUpeff);
                Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteLevel);
            }
            FoodText.text = haveFood.ToString();
            // Finds the first slot showing this sprite, refreshes that slot's data and triggers
            // its click.
            for (int i = 0; i < m_HaveList.numChildren; i++)
            {
                SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(i);
                if (CurData.SpriteNum == item.Sprite1Num)
                {
                    item.SetSprite1Data();
                    item.OnClickItem1();
                    break;
                }
                if (CurData.SpriteNum == item.Sprite2Num)
                {
                    item.SetSprite2Data();
                    item.OnClickItem2();
                    break;
                }
                if (CurData.SpriteNum == item.Sprite3Num)
                {
                    item.SetSprite3Data();
                    item.OnClickItem3();
                    break;
                }
            }
        }
        else
        {

            // With none left, a tip and a confirm box are shown; confirming opens the ShopUI sub
            // panel with argument 3 and closes SpriteUI.
            GameUtils.ShowTips("道具不足，可前往精灵商城或副本获取");
            GameUtils.ShowConfirmBox(string.Format("道具不足，是否前往商城购买", new object[0]), ((succ) =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 3);
                    GameUtils.UiMgr.CloseUI<SpriteUI>(0f);
                }
            }), "确定", "取消");
        }
    }

    /// <summary>
    /// 直接升级
    /// </summary>
    private void DoEatAll() {
        if (!Singleton<SaveManager>.Instance.IsHaveSprite(CurData.SpriteNum))
        {
            return;
        }

        int haveFood = int.Parse(FoodText.text);
        if (haveFood > 0)
        {
            GameUtils.PlayUiEffect(ref m_Eateff);
            // tmpC is the exp still needed and cd the feedings counted by integer division. For
            // example, need 90 and exp 30 give tmpC 60 and cd 2; with 5 in stock, exp resets to 0,
            // the level rises by one and 3 remain. With fewer than cd in stock, all are used at 30
            // exp each.
            int tmpC = data.exp - CurData.Exp;
            var cd = tmpC / 30;
            if (haveFood >= cd)
            {
                CurData.Exp = 0;
                CurData.Level++;
                GameUtils.PlayUiEffect(ref m_LevelUpeff);
                haveFood -= (int)(tmpC / 30);
                Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteLevel);
            }
            else
            {
                CurData.Exp += haveFood * 30;
                haveFood = 0;
            }
            GameUtils.ItemMgr.SetItemCount(70001, haveFood);
            FoodText.text = StringTool.toString(haveFood);
            for (int i = 0; i < m_HaveList.numChildren; i++)
            {
                SpriteItem item = (SpriteItem)m_HaveList.GetChildAt(i);
                if (CurData.SpriteNum == item.Sprite1Num)
                {
                    item.SetSprite1Data();
                    item.OnClickItem1();
                    break;
                }
                if (CurData.SpriteNum == item.Sprite2Num)
                {
                    item.SetSprite2Data();
                    item.OnClickItem2();
                    break;
                }
                if (CurData.SpriteNum == item.Sprite3Num)
                {
                    item.SetSprite3Data();
                    item.OnClickItem3();
                    break;
                }
            }
        }
        else
        {
            GameUtils.ShowTips("道具不足，可前往精灵商城或副本获取");
            GameUtils.ShowConfirmBox(string.Format("道具不足，是否前往商城购买", new object[0]), ((succ) =>
            {
                if (succ)
                {
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 3);
                    GameUtils.UiMgr.CloseUI<SpriteUI>(0f);
                }
            }), "确定", "取消");
        }
    }

    /// <summary>
    /// Picks the scroll-arrow state: 3 when the grid has four rows or fewer; otherwise, by percY, 0
    /// at the top, 2 in between and 1 at the bottom.
    /// </summary>
    private void ArrowControl()
    {
        if (m_HaveList.numChildren <= 4)
        {
            ArrowController.SetSelectedIndex(3);
        }
        else
        {
            if (m_HaveList.scrollPane.percY <= 0)
            {
                ArrowController.SetSelectedIndex(0);
            }
            else if (m_HaveList.scrollPane.percY > 0 && m_HaveList.scrollPane.percY < 1)
            {
                ArrowController.SetSelectedIndex(2);
            }
            else
            {
                ArrowController.SetSelectedIndex(1);
            }
        }
    }
}

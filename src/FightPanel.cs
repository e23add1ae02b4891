/*
 * Runs the team panel, where owned sprites go into one main slot and two assist slots. SaveManager
 * holds what each slot (0 to 2) contains, with 0 meaning empty. Each action writes there first and
 * then redraws from it. A list item click calls IsCanSetFight and then SetFight, which fills the
 * first empty slot. A slot click calls FightListClick, which cancels that slot and lets DoIndent
 * shift later sprites forward. Refresh then rebuilds the slot models, the stat totals and the
 * list. Each filled slot holds its own loaded Spine model, shown through a GoWrapper.
 */
using FairyGUI;
using FairyGUI.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightPanel : UISubPanel
{
    GList SpriteList;
    GComponent MainSprite;
    GComponent AssSprite1;
    GComponent AssSprite2;
    GObject MainSpriteName;
    GObject AssSprite1Name;
    GObject AssSprite2Name;
    GObject PowerText;
    GObject AgileText;
    GObject ConstitutionText;
    GObject ElementText;
    GObject SpriteSpine1;
    GObject SpriteSpine2;
    GObject SpriteSpine3;
    GObject skillbg;
    GObject skilltext;
    /// <summary>
    /// Slot state controllers. The code sets index 0 when a sprite fills the slot, 1 when the slot
    /// is empty and its chapter condition holds, and 2 when that condition fails.
    /// </summary>
    Controller f_Sprite1;
    Controller f_Sprite2;
    Controller f_Sprite3;
    Controller Sprite1Star;
    Controller Sprite2Star;
    Controller Sprite3Star;
    /// <summary>
    /// Set to 0 when every list item is hidden (CheckIsAllHide), otherwise 1.
    /// </summary>
    Controller NoSprite;
    List<int> SpriteNum = new List<int>();
    /// <summary>
    /// Skill text per slot, indexed like the slots. Only slot 0's skill is actually displayed, by
    /// RefreshSkilInfoList.
    /// </summary>
    string[] skillInfoList = new string[3];
    /// <summary>
    /// The last sprite table row looked up. SetFightInfo overwrites it, and SetFight reads it right
    /// after that call.
    /// </summary>
    CSV.SpriteInfo.line data;

    GoWrapper wrapper;
    GameObject model1;
    GameObject model2;
    GameObject model3;
    /// <summary>
    /// List index of the item placed in each slot, or -1 when the slot is empty.
    /// </summary>
    public int MainItemIndex = -1;
    public int Sprite1ItemIndex = -1;
    public int Sprite2ItemIndex = -1;

    /// <summary>
    /// Animator of the most recently loaded model. SetFightInfo applies the stand animation to it.
    /// </summary>
    Spine.Unity.SkeletonAnimation modelAnimator;

    /// <summary>
    /// Running stat totals. CaluProperty resets them and then sums them across the slots.
    /// </summary>
    private float power = 0;
    private float agile = 0;
    private float constitution = 0;
    private float element = 0;

    /// <summary>
    /// Scratch object reused by InitFightList to turn a sprite number into a table ID.
    /// </summary>
    SpriteData tmpData = new SpriteData();
    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);
        SpriteList = GetChild("SpriteList").asList;
        MainSprite = GetChild("MainSprite").asCom;
        AssSprite1 = GetChild("AssSprite1").asCom;
        AssSprite2 = GetChild("AssSprite2").asCom;
        MainSpriteName = MainSprite.GetChild("MainSpriteName");
        AssSprite1Name = AssSprite1.GetChild("MainSpriteName");
        AssSprite2Name = AssSprite2.GetChild("MainSpriteName");
        SpriteSpine1 = MainSprite.GetChild("spriteImg");
        SpriteSpine2 = AssSprite1.GetChild("spriteImg");
        SpriteSpine3 = AssSprite2.GetChild("spriteImg");
        f_Sprite1 = MainSprite.GetController("s1");
        f_Sprite2 = AssSprite1.GetController("s1");
        f_Sprite3 = AssSprite2.GetController("s1");
        Sprite1Star = MainSprite.GetController("c1");
        Sprite2Star = AssSprite1.GetController("c1");
        Sprite3Star = AssSprite2.GetController("c1");
        NoSprite = GetController("nosprite");
        PowerText = GetChild("PowerText");
        AgileText = GetChild("AgileText");
        ConstitutionText = GetChild("ConstitutionText");
        ElementText = GetChild("ElementText");
        skillbg = GetChild("skillbg");
        skilltext = GetChild("skilltext");
    }

    /// <summary>
    /// Empties the clicked slot, then compacts the team. An empty slot returns at once. The sprite
    /// number is read before CancelFight, because afterwards the slot reads 0. CaluProperty here
    /// runs before slots shift. Refresh, reached through DoIndent, recomputes the totals after the
    /// shift, so a sprite moved into slot 0 then counts at full value.
    /// </summary>
    public void FightListClick(int index)
    {
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(index) == 0)
        {
            return;
        }
        switch (index)
        {
            case 0:
                MainSpriteName.text = string.Empty;
                f_Sprite1.SetSelectedIndex(1);
                UnityEngine.Object.Destroy(model1);
                break;
            case 1:
                AssSprite1Name.text = string.Empty;
                f_Sprite2.SetSelectedIndex(1);
                UnityEngine.Object.Destroy(model2);
                break;
            case 2:
                AssSprite2Name.text = string.Empty;
                f_Sprite3.SetSelectedIndex(1);
                UnityEngine.Object.Destroy(model3);
                break;
        }
        int spriteNumId = Singleton<SaveManager>.Instance.GetFightSpriteNum(index);
        SpriteData data = new SpriteData();
        data.SpriteNum = spriteNumId;
        // The row is looked up through a new SpriteData built from the slot's sprite number.
        this.data = CSV.SpriteInfo.getline(data.SpriteID);
        Singleton<SaveManager>.Instance.CancelFight(spriteNumId, index);
        skillInfoList[index] = string.Empty;
        CaluProperty();
        DoIndent(index);
        RefreshSkilInfoList();
        if (CheckIsAllHide())
        {
            NoSprite.SetSelectedIndex(0);
        }
        else
        {
            NoSprite.SetSelectedIndex(1);
        }
    }

    /// <summary>
    /// Moves the sprites that follow the emptied slot forward, so that filled slots stay contiguous
    /// from 0. Example: slots A,B,C with slot 0 cleared become B,C,empty. Clearing slot 1 moves C
    /// into slot 1. Clearing slot 2 moves nothing.
    /// </summary>
    void DoIndent(int curIndex)
    {
        // Controllers are reset to their empty states first. SetFightInfo, reached through Refresh
        // and InitFightList, switches the filled ones back to 0.
        f_Sprite1.SetSelectedIndex(1);

        // Slot 1 opens when either chapter progress value is at least 2. Slot 2 needs both values.
        // IsCanSetFight, Init and Refresh use the same tests.
        if (Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2 || Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2)
        {
            f_Sprite2.SetSelectedIndex(1);
        }
        else
        {
            f_Sprite2.SetSelectedIndex(2);
        }

        if (Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2 && Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2)
        {
            f_Sprite3.SetSelectedIndex(1);
        }
        else
        {
            f_Sprite3.SetSelectedIndex(2);
        }
        switch (curIndex)
        {
            case 0:
                int spriteNumId1 = Singleton<SaveManager>.Instance.GetFightSpriteNum(1);
                int spriteNumId2 = Singleton<SaveManager>.Instance.GetFightSpriteNum(2);

                if (spriteNumId1 != 0)
                {
                    // Each moved sprite is cancelled at its old slot before being set at its new
                    // one.
                    Singleton<SaveManager>.Instance.CancelFight(spriteNumId1, 1);
                    Singleton<SaveManager>.Instance.SetFightSprite(spriteNumId1, 0);
                }

                if (spriteNumId2 != 0)
                {
                    Singleton<SaveManager>.Instance.CancelFight(spriteNumId2, 2);
                    Singleton<SaveManager>.Instance.SetFightSprite(spriteNumId2, 1);
                }
                break;
            case 1:
                int spriteNumId3 = Singleton<SaveManager>.Instance.GetFightSpriteNum(2);
                if (spriteNumId3 != 0)
                {
                    Singleton<SaveManager>.Instance.CancelFight(spriteNumId3, 2);
                    Singleton<SaveManager>.Instance.SetFightSprite(spriteNumId3, 1);
                }
                break;
            case 2:
                break;
        }

        // All models are destroyed, because the shifted sprites' models sit in the wrong slots.
        // Refresh reloads one model for every filled slot.
        if (model1 != null)
        {
            GameObject.Destroy(model1);
        }
        if (model2 != null)
        {
            GameObject.Destroy(model2);
        }
        if (model3 != null)
        {
            GameObject.Destroy(model3);
        }

        RefreshIndex();
        Refresh();
    }

    /// <summary>
    /// Recomputes the slot-to-list index mapping, and the visibility of filghtflag on the SpriteUi.
    /// The three checks run in order, and the last one that assigns the flag wins. Example: slot 0
    /// empty sets the flag to true, slot 1 filled sets it to false, and slot 2 empty with
    /// GetChapterMax(2) below 2 leaves it false.
    /// </summary>
    void RefreshIndex()
    {
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
        {
            MainItemIndex = GetFigthIndex(Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
            GameUtils.SpriteUi.filghtflag.visible = false;
        }
        else
        {
            MainItemIndex = -1;
            GameUtils.SpriteUi.filghtflag.visible = true;
        }

        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(1) != 0)
        {
            Sprite1ItemIndex = GetFigthIndex(Singleton<SaveManager>.Instance.GetFightSpriteNum(1));
            GameUtils.SpriteUi.filghtflag.visible = false;
        }
        else
        {
            Sprite1ItemIndex = -1;

            if (Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2)
            {
                GameUtils.SpriteUi.filghtflag.visible = true;
            }
        }


        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(2) != 0)
        {
            Sprite2ItemIndex = GetFigthIndex(Singleton<SaveManager>.Instance.GetFightSpriteNum(2));
            GameUtils.SpriteUi.filghtflag.visible = false;
        }
        else
        {
            Sprite2ItemIndex = -1;
            if (Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2)
            {
                GameUtils.SpriteUi.filghtflag.visible = true;
            }
        }

    }
    /// <summary>
    /// Linear search for the list item holding the given sprite number. Returns that item's stored
    /// index, or -1 if no item matches. Unlike GetChildIndex, it leaves visibility unchanged.
    /// </summary>
    int GetFigthIndex(int spriteNum)
    {
        GObject[] glist = SpriteList.GetChildren();
        for (int i = 0; i < glist.Length; i++)
        {
            FightSpriteItem child = (FightSpriteItem)SpriteList.GetChildAt(i);
            if (child.spriteData.SpriteNum == spriteNum)
            {
                return child.index;
            }
        }

        return -1;
    }
    /// <summary>
    /// Shows the first list item whose sprite number equals the argument, then stops searching.
    /// </summary>
    void RefreshSpritList(int itemIndex)
    {
        var list = SpriteList.GetChildren();
        for (int i = 0; i < list.Length; i++)
        {
            var child = (FightSpriteItem)SpriteList.GetChildAt(i);
            if (child.spriteData.SpriteNum == itemIndex)
            {
                child.Show();
                break;
            }
        }
    }
    /// <summary>
    /// Each slot button clears its own slot by passing its index to FightListClick.
    /// </summary>
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        MainSprite.asButton.onClick.Add(() => { FightListClick(0); });
        AssSprite1.asButton.onClick.Add(() => { FightListClick(1); });
        AssSprite2.asButton.onClick.Add(() => { FightListClick(2); });
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
    }

    /// <summary>
    /// Builds the list once, sets the slot controllers, then does a full Refresh. InitList must
    /// come first because Refresh reads the list items.
    /// </summary>
    public override void Init(object _obj = null)
    {
        base.Init();
        InitList();
        f_Sprite1.SetSelectedIndex(1);
        if (Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2 || Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2)
        {
            f_Sprite2.SetSelectedIndex(1);
        }
        else
        {
            f_Sprite2.SetSelectedIndex(2);
        }

        if (Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2 && Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2)
        {
            f_Sprite3.SetSelectedIndex(1);
        }
        else
        {
            f_Sprite3.SetSelectedIndex(2);
        }

        Refresh();
    }

    /// <summary>
    /// Re-applies the slot unlock states and reloads slot models, stats and skill text from the
    /// save. It then decides each list item's visibility. An item is shown only if its sprite is
    /// owned and is neither in a slot nor on an adventure.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        if (Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2 || Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2)
        {
            f_Sprite2.SetSelectedIndex(1);
        }
        else
        {
            f_Sprite2.SetSelectedIndex(2);
        }

        if (Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2 && Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2)
        {
            f_Sprite3.SetSelectedIndex(1);
        }
        else
        {
            f_Sprite3.SetSelectedIndex(2);
        }

        InitFightList();
        RefreshSkilInfoList();
        GObject[] glist = SpriteList.GetChildren();
        for (int i = 0; i < glist.Length; i++)
        {
            FightSpriteItem child = (FightSpriteItem)glist[i];
            // An item for an unowned sprite is hidden.
            if (!Singleton<SaveManager>.Instance.IsHaveSprite(child.spriteData.SpriteNum))
            {
                SpriteList.GetChildAt(i).visible = false;
            }
            else if (!Singleton<SaveManager>.Instance.IsSpriteFight(child.spriteData.SpriteNum) && !Singleton<SaveManager>.Instance.IsSpriteAdven(child.spriteData.SpriteNum))
            {
                SpriteList.GetChildAt(i).visible = true;
                child.RefreshData();
            }
            else
            {
                SpriteList.GetChildAt(i).visible = false;
            }
        }

        // NoSprite is updated after the loop, so it reflects the visibility just set.
        if (CheckIsAllHide())
        {
            NoSprite.SetSelectedIndex(0);
        }
        else
        {
            NoSprite.SetSelectedIndex(1);
        }
    }

    bool CheckIsAllHide()
    {
        GObject[] glist = SpriteList.GetChildren();
        for (int i = 0; i < glist.Length; i++)
        {
            if (SpriteList.GetChildAt(i).visible == true)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// For each filled slot, loads its model and name, stores its skill text, and records which
    /// list item holds it. CaluProperty is called inside the loop, but each call resets and re-sums
    /// all three slots, so the final values match a single call.
    /// </summary>
    public void InitFightList()  //面板打开时
    {
        for (int i = 0; i < 3; i++)
        {
            int spriteNumId = Singleton<SaveManager>.Instance.GetFightSpriteNum(i);
            if (spriteNumId != 0)
            {
                tmpData.SpriteNum = spriteNumId;
                SetFightInfo(tmpData.SpriteID, i);

                data = CSV.SpriteInfo.getline(tmpData.SpriteID);
                skillInfoList[i] = data.SkillInfo;
                CaluProperty();

                switch (i)
                {
                    case 0:
                        MainItemIndex = GetChildIndex(spriteNumId);   //获取这型的精灵
                        break;
                    case 1:
                        Sprite1ItemIndex = GetChildIndex(spriteNumId);   //获取这型的精灵
                        break;
                    case 2:
                        Sprite2ItemIndex = GetChildIndex(spriteNumId);   //获取这型的精灵
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Like GetFigthIndex, but also hides the found item, because a sprite in a slot must not stay
    /// selectable in the list.
    /// </summary>
    public int GetChildIndex(int spriteNum)
    {
        GObject[] glist = SpriteList.GetChildren();
        for (int i = 0; i < glist.Length; i++)
        {
            FightSpriteItem child = (FightSpriteItem)SpriteList.GetChildAt(i);
            if (child.spriteData.SpriteNum == spriteNum)
            {
                child.visible = false;
                return child.index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Only the main slot's skill is displayed. The background and text are hidden while slot 0 is
    /// empty.
    /// </summary>
    public void RefreshSkilInfoList()
    {
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) == 0)
        {
            skillbg.visible = false;
            skilltext.visible = false;
        }
        else
        {
            SpriteData spriteData = new SpriteData();
            spriteData.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
            var info = CSV.SpriteInfo.getline(spriteData.SpriteID);
            skilltext.text = info.SkillInfo;
            skillbg.visible = true;
            skilltext.visible = true;
        }
    }

    /// <summary>
    /// Fills the list with sprite numbers 1 to 10. The renderer binds each item and hides it at
    /// once, leaving Refresh to decide which items show. Setting numItems triggers rendering of
    /// every item. foldInvisibleItems makes hidden items take no space in the layout.
    /// </summary>
    public void InitList()
    {
        SpriteNum.Clear();

        for (int i = 1; i <= 10; i++)  //有10个精灵
        {
            SpriteNum.Add(i);
        }

        SpriteList.itemRenderer = (index, item) =>
        {
            var child = (FightSpriteItem)item;
            child.SetData(this, SpriteNum[index], index);
            child.Hide();
        };
        SpriteList.numItems = SpriteNum.Count;
        SpriteList.ResizeToFit(SpriteNum.Count);
        SpriteList.foldInvisibleItems = true;
    }

    /// <summary>
    /// Finds the first empty slot and checks whether it is unlocked. Slot 0 is always allowed. When
    /// all three slots are full, flag stays -1 and the method returns false.
    /// </summary>
    public Boolean IsCanSetFight()
    {
        int flag = -1;
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) == 0)   //为0证明没有精灵上阵
            {
                flag = i;
                break;
            }
        }
        switch (flag)
        {
            case 0:
                return true;
            case 1:
                if (Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2 || Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2)
                {
                    return true;
                }
                return false;
            case 2:
                if (Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2 && Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2)
                {
                    return true;
                }
                return false;
        }
        return false;
    }
    /// <summary>
    /// Puts the sprite into the first empty slot. Callers should check IsCanSetFight first, as
    /// FightSpriteItem does, so that flag is 0 to 2 here. The list index is recorded before
    /// SetFightInfo loads the model and refreshes data. Only after that is the slot saved.
    /// </summary>
    public void SetFight(SpriteData sprite, int itemIndex)  //前面没有设置过精灵
    {
        int flag = -1;
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) == 0)   //为0证明没有精灵上阵
            {
                flag = i;
                break;
            }
        }
        switch (flag)
        {
            case 0:
                MainItemIndex = itemIndex;
                break;
            case 1:
                Sprite1ItemIndex = itemIndex;
                break;
            case 2:
                Sprite2ItemIndex = itemIndex;
                break;
        }
        SetFightInfo(sprite.SpriteID, flag);
        // data was just set by SetFightInfo to this sprite's row.
        skillInfoList[flag] = data.SkillInfo;
        Singleton<SaveManager>.Instance.SetFightSprite(sprite.SpriteNum, flag);

        // The save already holds the new slot here, so the stat totals include the new sprite.
        CaluProperty();
        RefreshSkilInfoList();
        if (CheckIsAllHide())
        {
            NoSprite.SetSelectedIndex(0);
        }
        else
        {
            NoSprite.SetSelectedIndex(1);
        }

        // Same last-assignment-wins flag logic as in RefreshIndex.
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
        {
            GameUtils.SpriteUi.filghtflag.visible = false;
        }
        else
        {
            GameUtils.SpriteUi.filghtflag.visible = true;
        }

        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(1) != 0)
        {
            GameUtils.SpriteUi.filghtflag.visible = false;
        }
        else
        {
            if (Singleton<SaveManager>.Instance.GetChapterMax(1) >= 2)
            {
                GameUtils.SpriteUi.filghtflag.visible = true;
            }
        }

        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(2) != 0)
        {
            GameUtils.SpriteUi.filghtflag.visible = false;
        }
        else
        {
            if (Singleton<SaveManager>.Instance.GetChapterMax(2) >= 2)
            {
                GameUtils.SpriteUi.filghtflag.visible = true;
            }
        }

    }
    /// <summary>
    /// Loads the sprite's row and fills one slot. It sets the name, the filled controller state and
    /// the star count from the stage, loads the Spine model into the "sprites" group, and embeds
    /// the model in the slot's graph through a new GoWrapper. Scale depends on stage. Stage 5 with
    /// sprite number 1, 2 or 3 gives 60, any other stage-5 sprite gives 90, and every other stage
    /// gives 80.
    /// </summary>
    void SetFightInfo(int spriteId, int index)
    {
        data = CSV.SpriteInfo.getline(spriteId);
        switch (index)
        {
            case 0:
                MainSpriteName.text = data.name;
                f_Sprite1.SetSelectedIndex(0);
                Sprite1Star.SetSelectedIndex(data.stage);
                model1 = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites");
                modelAnimator = model1.GetComponent<Spine.Unity.SkeletonAnimation>();
                wrapper = new GoWrapper(model1);
                // Slots 0 and 2 use x 40, and slot 1 uses x 42.
                model1.transform.position = new Vector3(40f, -43f, 0f);
                if (data.stage == 5)
                {
                    if (data.SpriteNum == 1 || data.SpriteNum == 2 || data.SpriteNum == 3)
                    {
                        model1.transform.localScale = new Vector3(60f, 60f, 0);
                    }
                    else
                    {
                        model1.transform.localScale = new Vector3(90f, 90f, 0);
                    }
                }
                else
                {
                    model1.transform.localScale = new Vector3(80f, 80f, 0);
                }
                SpriteSpine1.asGraph.SetNativeObject(wrapper);
                break;
            case 1:
                AssSprite1Name.text = data.name;
                f_Sprite2.SetSelectedIndex(0);
                Sprite2Star.SetSelectedIndex(data.stage);
                model2 = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites");
                modelAnimator = model2.GetComponent<Spine.Unity.SkeletonAnimation>();
                wrapper = new GoWrapper(model2);
                model2.transform.position = new Vector3(42f, -43f, 0);
                if (data.stage == 5)
                {
                    if (data.SpriteNum == 1 || data.SpriteNum == 2 || data.SpriteNum == 3)
                    {
                        model2.transform.localScale = new Vector3(60f, 60f, 0);
                    }
                    else
                    {
                        model2.transform.localScale = new Vector3(90f, 90f, 0);
                    }
                }
                else
                {
                    model2.transform.localScale = new Vector3(80f, 80f, 0);
                }
                SpriteSpine2.asGraph.SetNativeObject(wrapper);
                break;
            case 2:
                AssSprite2Name.text = data.name;
                f_Sprite3.SetSelectedIndex(0);
                Sprite3Star.SetSelectedIndex(data.stage);
                model3 = ObjLoadManager.LoadObj(data.showpath, Vector3.zero, null, "sprites");
                modelAnimator = model3.GetComponent<Spine.Unity.SkeletonAnimation>();
                wrapper = new GoWrapper(model3);
                model3.transform.position = new Vector3(40f, -43f, 0f);
                if (data.stage == 5)
                {
                    if (data.SpriteNum == 1 || data.SpriteNum == 2 || data.SpriteNum == 3)
                    {
                        model3.transform.localScale = new Vector3(60f, 60f, 0);
                    }
                    else
                    {
                        model3.transform.localScale = new Vector3(90f, 90f, 0);
                    }
                }
                else
                {
                    model3.transform.localScale = new Vector3(80f, 80f, 0);
                }
                SpriteSpine3.asGraph.SetNativeObject(wrapper);
                break;
        }
        // modelAnimator now holds the model loaded in this call.
        SetSkeletonAnimation(modelAnimator, data.stage);
    }

    /// <summary>
    /// Stages 1 to 5 select the matching stand animation. Any other stage leaves the animation
    /// unchanged.
    /// </summary>
    void SetSkeletonAnimation(Spine.Unity.SkeletonAnimation anim, int stage)
    {
        switch (stage)
        {
            case 1:
                anim.AnimationName = "Lv1_stand";
                break;
            case 2:
                anim.AnimationName = "Lv2_stand";
                break;
            case 3:
                anim.AnimationName = "Lv3_stand";
                break;
            case 4:
                anim.AnimationName = "Lv4_stand";
                break;
            case 5:
                anim.AnimationName = "Lv5_stand";
                break;
        }
    }

    /// <summary>
    /// Sums the stats of the sprites in the slots. The main slot counts at full value and each
    /// assist at half. Example: power 10 in slot 0, 10 in slot 1 and 7 in slot 2 gives 10 + 5 + 3.5
    /// = 18.5. Empty slots add nothing, so with no sprites every total shows 0.
    /// </summary>
    private void CaluProperty()
    {
        power = 0;
        agile = 0;
        constitution = 0;
        element = 0;

        for (int i = 0; i < 3; ++i)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) != 0)
            {
                SpriteData spriteData = new SpriteData();
                spriteData.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(i);

                CSV.SpriteInfo.line infoLine = CSV.SpriteInfo.getline(spriteData.SpriteID);

                // Dividing as floats keeps the half values. Odd stats give .5 results.
                power += i == 0 ? (float)infoLine.power : (float)infoLine.power / 2.0f;
                agile += i == 0 ? (float)infoLine.agile : (float)infoLine.agile / 2.0f;
                constitution += i == 0 ? (float)infoLine.constitution : (float)infoLine.constitution / 2.0f;
                element += i == 0 ? (float)infoLine.element : (float)infoLine.element / 2.0f;
            }
        }

        // Each label shows a plus sign and the total, both wrapped in the same colour markup by
        // uiToColor.
        PowerText.text = string.Format("力量 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(power.ToString(), "#39ec0f"));
        AgileText.text = string.Format("敏捷 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(agile.ToString(), "#39ec0f"));
        ConstitutionText.text = string.Format("体力 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(constitution.ToString(), "#39ec0f"));
        ElementText.text = string.Format("智力 {0}{1}", GameUtils.uiToColor("+", "#39ec0f"), GameUtils.uiToColor(element.ToString(), "#39ec0f"));
    }
}

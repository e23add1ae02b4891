/*
 * Game module that turns the saved fight-slot sprite numbers into table-based stat bonuses and
 * spawns the slot-0 sprite at the hero's follow point. RefreshSpriteData rebuilds the shared attr
 * bonus and runs on module prepare, on data reset and after CreateSprite. FightSpriteList,
 * RefreshSpriteData and CreateSprite all read the save manager's slots 0–2, where 0 means an empty
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;
using CSV;

public class SpriteManager : IGameModule
{
    SpriteProperty spriteProperty;
    private Player player;
    /// <summary>
    /// FightSpriteList reuses this list on every read, so a list obtained earlier changes when the
    /// property is read again.
    /// </summary>
    List<int> fightSpriteList = new List<int>();
    public Attr attr = new Attr();
    public Attr SpriteProperty
    {
        get { return attr; }
    }

    public List<int> FightSpriteList
    {
        get
        {
            fightSpriteList.Clear();
            // One SpriteData is reused for every filled slot. SpriteID is read right after
            // SpriteNum is set, so each entry carries that slot's saved stage and level.
            SpriteData spd = new SpriteData();
            for (int i = 0; i < 3; i++)
            {
                if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) != 0)
                {
                    spd.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(i);
                    fightSpriteList.Add(spd.SpriteID);
                }
            }
            return fightSpriteList;
        }
    }

    public Player Player
    {
        get
        {
            // Caches the hero once it is non-null, and retries on every call while GameUtils.Hero
            // is null.
            if (player == null)
            {
                player = GameUtils.Hero;
            }
            return player;
        }
    }

    public void RefreshSpriteData()
    {
        SpriteData spd = new SpriteData();
        //重新计算精灵基础属性 出战精灵数据及战术数据
        Attr attr = new Attr();
        SpriteInfo.line sprite;
        MatrixFloat powerPara;
        powerPara = new MatrixFloat();
        List<List<float>> pp = new List<List<float>>();
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) != 0)
            {
                spd.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(i);
                sprite = SpriteInfo.getline(spd.SpriteID);
                // Slot 0 adds its full base stats and slots 1 and 2 add half, so a power of 40 in
                // slot 1 adds 20 to Str.
                attr.SetAdd(AttrType.Str, i == 0 ? sprite.power : sprite.power / 2f);
                attr.SetAdd(AttrType.Agi, i == 0 ? sprite.agile : sprite.agile / 2f);
                attr.SetAdd(AttrType.Sta, i == 0 ? sprite.constitution : sprite.constitution / 2f);
                attr.SetAdd(AttrType.Elem, i == 0 ? sprite.element : sprite.element / 2f);
            }
        }
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
        {
            spd.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
            sprite = SpriteInfo.getline(spd.SpriteID);
            powerPara = sprite.property;
            pp = powerPara.toList();
            // Each property row is [attribute number, value] with a 1-based number, so a row [3,
            // 15] adds 15 to the AttrType whose value is 2. Only the slot-0 sprite contributes
            // these rows.
            for (int i = 0; i < pp.Count; i++)
            {
                attr.SetAdd((AttrType)((int)pp[i][0] - 1), pp[i][1]);
            }
        }
        // The totals are built in a local and swapped in whole, so readers of SpriteProperty never
        // see a half-built set. The strategy recount runs only after the swap.
        this.attr = attr;
        GameUtils.GetModule<PlayerManager>().m_Strategy.CountLevelAll();
    }
    /// <summary>
    /// 创建精灵
    /// </summary>
    public void CreateSprite()
    {
        if (Player.SpriteTrans != null)
        {
            // The previous sprite object is destroyed first, even when slot 0 is empty and no new
            // sprite is spawned.
            ObjLoadManager.DestroyObj(Player.SpriteTrans.gameObject);
        }
        if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
        {
            SpriteData spd = new SpriteData();
            spd.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
            SpriteInfo.line sprite = SpriteInfo.getline(spd.SpriteID);
            Vector3 spriteSpawnPostion = new Vector3(Player.SpriteFollowPos.position.x, Player.SpriteFollowPos.position.y, -1);
            GameObject go = ObjLoadManager.LoadObj(sprite.Prefab, spriteSpawnPostion, null, "sprites");
            if (go != null)
            {
                Player.SpriteTrans = go.transform;
            }
            SpriteAssistant spriteAssistant = Player.SpriteTrans.GetComponent<SpriteAssistant>();
            spriteAssistant.Init(0);
        }
        GameUtils.GetModule<SpriteManager>().RefreshSpriteData();
    }




    public void OnModuleInit()
    {

    }

    public void OnModulePrepared()
    {
        RefreshSpriteData();
    }

    public void OnModuleInitComplete()
    {

    }

    public void OnModuleQuit()
    {

    }

    public void OnModuleResetData()
    {
        RefreshSpriteData();
    }

    public void OnModuleUpdate()
    {

    }

    public void OnApplicationPause(bool isfocus)
    {
    }

    public void OnApplicationFocus(bool isfocus)
    {
    }
}

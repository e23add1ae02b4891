/*
 * Holds one sprite number and exposes that sprite's level, stage, experience and mission id. Each
 * of these reads and writes a save-game entry keyed by the number, with a default when no entry
 * exists. Fragments go through the item manager instead, and SpriteID combines number, stage and
 * level to address the sprite table. Only the last row Name looked up is kept, so changing
 * SpriteNum redirects every property at once.
 */
using CSV;
using BayatGames.SaveGamePro;

/// <summary>
/// 精灵数据
/// </summary>
public class SpriteData
{
    private CSV.SpriteInfo.line sprite;
    public int SpriteNum = 1;

    /// <summary>
    /// 精灵的等级
    /// </summary>
    /// <value>The level.</value>
    public int Level
    {
        get
        {
            // For SpriteNum 2 the key is "SpriteNum2Level", and a missing key means level 1.
            string key = string.Format("SpriteNum{0}Level", SpriteNum);
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 1;
        }
        set
        {
            string key = string.Format("SpriteNum{0}Level", SpriteNum);
            SaveGame.Save<int>(key, value);
        }
    }
    public int Stage
    {
        get
        {

            string key = string.Format("SpriteNum{0}Stage", SpriteNum.toString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            // Without a saved stage, sprites the save manager marks as special start at stage 3
            // and all others at 1.
            if (Singleton<SaveManager>.Instance.IsSpecialSpirte(SpriteNum))//常驻精灵
            {
                return 3;
            }
            return 1;
        }
        set
        {
            string key = string.Format("SpriteNum{0}Stage", SpriteNum.toString());
            SaveGame.Save<int>(key, value);
        }
    }
    public int Piece
    {
        get
        {
            int itemid = 70706200 + SpriteNum;//碎片ID
            int itemCount = GameUtils.ItemMgr.GetItemCount(itemid);
            // The item id is the offset plus the number, so SpriteNum 3 gives 70706203. A count of
            // -1 from the item manager is reported as 0.
            return (itemCount == -1) ? 0 : itemCount;
        }
        set
        {
            int itemid = 70706200 + SpriteNum;//碎片ID
            GameUtils.ItemMgr.SetItemCount(itemid, value);
        }
    }

    /// <summary>
    /// Each access reads Stage and Level from the save. SpriteNum 2, stage 3 and level 5 give
    /// 1000000 + 20000 + 300 + 5 = 1020305. A level above 99 would spill into the stage digits.
    /// </summary>
    public int SpriteID { get { return 1000000 + SpriteNum * 10000 + Stage * 100 + Level; } }
    public string Name
    {
        get
        {
            sprite = SpriteInfo.getline(SpriteID);
            return sprite.name;
        }
    }

    public int GetMissionID
    {
        get
        {
            string key = string.Format("SpriteNum{0}AdvenID", SpriteNum.toString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
        set
        {
            string key = string.Format("SpriteNum{0}AdvenID", SpriteNum.toString());
            SaveGame.Save<int>(key, value);
        }
    }

    public int Exp
    {
        get
        {
            string key = string.Format("SpriteNum{0}Exp", SpriteNum.toString());
            if (SaveGame.Exists(key))
            {
                return SaveGame.Load<int>(key);
            }
            return 0;
        }
        set
        {
            string key = string.Format("SpriteNum{0}Exp", SpriteNum.toString());
            SaveGame.Save<int>(key, value);
        }
    }
}

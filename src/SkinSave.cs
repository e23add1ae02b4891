/*
 * Persists skin ownership, state and level per skin id, plus three int settings, through
 * SaveGamePro, each under its own key. Loads fetches the instance from SaveManager. Save writes
 * all six values, Load reads them back, and Init rebuilds the three dictionaries from the skin
 * table. The setters change only ids that are already present, and they save immediately.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;

public class SkinSave : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.SkinSave;
    /// <summary>
    /// Each storage key is the integer value of key followed by a digit from 0 to 5, in the same
    /// order as the nested SaveKey enum.
    /// </summary>
    public static string sh = string.Format("{0}{1}", (int)key, 0);
    public static string ss = string.Format("{0}{1}", (int)key, 1);
    public static string sl = string.Format("{0}{1}", (int)key, 2);
    public static string ft = string.Format("{0}{1}", (int)key, 3);
    public static string cs = string.Format("{0}{1}", (int)key, 4);
    public static string ts = string.Format("{0}{1}", (int)key, 5);

    public enum SaveKey
    {
        SkinHave = 0,
        SkinState = 1,
        SkinLevel = 2,
        FirstTime = 3,
        CurSkin = 4,
        TrySkin = 5,
    }

    public enum Skinstate
    {
        SkinPiece = 0,
        SkinBuy = 1,
        Synthesized = 2,
        StonePiece = 3,
        Intensify = 4,
        RmbBuy = 5,
    }

    public int firsttime;
    public int curskin;
    public int tryskin;
    public Dictionary<int, bool> skinhave = new Dictionary<int, bool>();
    public Dictionary<int, Skinstate> skinstate = new Dictionary<int, Skinstate>();
    public Dictionary<int, int> skinlevel = new Dictionary<int, int>();

    public static SkinSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<SkinSave>(key);
    }

    public override void Save()
    {
        SaveGame.Save<Dictionary<int, bool>>(sh, skinhave);
        SaveGame.Save<Dictionary<int, Skinstate>>(ss, skinstate);
        SaveGame.Save<Dictionary<int, int>>(sl, skinlevel);
        SaveGame.Save<int>(ft, firsttime);
        SaveGame.Save<int>(cs, curskin);
        SaveGame.Save<int>(ts, tryskin);
    }

    public override void Load()
    {
        // The current field value is passed as the default, so a missing key leaves the field
        // unchanged.
        skinhave = SaveGame.Load<Dictionary<int, bool>>(sh, skinhave);
        skinstate = SaveGame.Load<Dictionary<int, Skinstate>>(ss, skinstate);
        skinlevel = SaveGame.Load<Dictionary<int, int>>(sl, skinlevel);
        firsttime = SaveGame.Load<int>(ft, firsttime);
        curskin = SaveGame.Load<int>(cs, curskin);
        tryskin = SaveGame.Load<int>(ts, tryskin);
    }

    public override void Init()
    {
        // Skin 0 is always owned. Table rows with Skintype 0, 1 or 2 start unowned at level 1 in
        // the SkinPiece, SkinBuy or RmbBuy state, and rows of other types are left out.
        // Dictionary.Add throws on a repeated ID, including a row with ID 0. Init does not call
        // Save.
        skinhave.Clear();
        skinstate.Clear();
        skinlevel.Clear();
        skinhave.Add(0, true);

        var count = CSV.Skin.Instance().num();
        for (int i = 0; i < count; i++)
        {
            var type = StringTool.toInt(CSV.Skin.Instance().get(i, "Skintype"));
            var id = StringTool.toInt(CSV.Skin.Instance().get(i, "ID"));

            if (type == 0)
            {
                skinhave.Add(id, false);
                skinlevel.Add(id, 1);
                skinstate.Add(id, Skinstate.SkinPiece);
            }

            if (type == 1)
            {
                skinhave.Add(id, false);
                skinlevel.Add(id, 1);
                skinstate.Add(id, Skinstate.SkinBuy);
            }

            if (type == 2)
            {
                skinhave.Add(id, false);
                skinlevel.Add(id, 1);
                skinstate.Add(id, Skinstate.RmbBuy);
            }
        }
    }

    public void SetSkinHave(int id, bool have)
    {
        if (skinhave.ContainsKey(id))
        {
            skinhave[id] = have;
            Save();
        }
    }

    public bool GetSkinHave(int id)
    {
        if (skinhave.ContainsKey(id))
        {
            return skinhave[id];
        }

        return false;
    }

    public void SetSkinState(int id, int State)
    {
        if (skinstate.ContainsKey(id))
        {
            skinstate[id] = MathTool.toEnum<Skinstate>(State);
            Save();
        }
    }

    public Skinstate GetSkinState(int id)
    {
        if (skinstate.ContainsKey(id))
        {
            return skinstate[id];
        }

        // Unknown ids report SkinPiece.
        return Skinstate.SkinPiece;
    }

    public void SetSkinLevel(int id)
    {
        if (skinlevel.ContainsKey(id))
        {
            skinlevel[id]++;
            Save();
        }
    }

    /// <summary>
    /// Takes the encoded form that GetSkinLevel returns: 302 sets skin 3 to level 2.
    /// </summary>
    public void SetSkinssLevel(int id)
    {
        if (skinlevel.ContainsKey(id / 100))
        {
            skinlevel[id / 100] = id % 100;
            Save();
        }
    }

    public int GetSkinLevel(int id)
    {
        if (skinlevel.ContainsKey(id))
        {
            // Encodes id and level together as id × 100 + level, so skin 3 at level 2 gives 302,
            // and unknown ids give 0. A level of 100 or more would carry into the id part.
            return id * 100 + skinlevel[id];
        }

        return 0;
    }

    public void FirstInit(DateTime time)
    {
        // A value of -1 marks the first-time date as handled. Otherwise, when TimeTool.isNewDay
        // reports that time is a new day relative to the stored date, the field becomes -1 and the
        // dictionaries are reset. curskin and tryskin are not reset, and nothing is saved here.
        if (firsttime != -1)
        {
            var first = TimeTool.GetDate(firsttime);
            if (TimeTool.isNewDay(time, first))
            {
                firsttime = -1;
                Init();
            }
        }
    }
}

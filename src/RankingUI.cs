/*
 * Shows a leaderboard loaded from RankSave and stores the local device's rank for the next visit.
 * Init loads TowerSave and RankSave, then InitLiat either shows the empty placeholder list or
 * binds RendererItems to fill one row per rankdata entry. A row whose id matches the device
 * identifier is highlighted and gets an up, down or same arrow from comparing its 1-based position
 * with the stored beforeday. It also shows that position in the rank label. Rendering the last row
 * writes the position back through SetBeforeDay, which queues a save of both RankSave fields.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using CSV;
using DG.Tweening;
using FairyGUI;
using UnityEngine;


public class RankingUI : UIBase
{
    public GList m_list;
    public GList m_listdi;
    private  TowerSave m_Save;
    private  RankSave m_rank;

    public Controller ctrl;

    private GObject m_r;
    /// <summary>
    /// Compared against each entry's id to find the local player's row.
    /// </summary>
    private string m_phoneOnly => SystemInfo.deviceUniqueIdentifier;

    /// <summary>
    /// Reset in Init and set only when the local row's position beats beforeday; it then picks page
    /// 3 instead of 1 for that row's "ctrl" controller.
    /// </summary>
    private bool IsNew = false;

    /// <summary>
    /// Position handed to SetBeforeDay at the last row; starts at 51, the same as RankSave's
    /// default beforeday, and changes only when the local row renders.
    /// </summary>
    private int rn = 51;
    public override void OnGetComp()
    {
        base.OnGetComp();
        m_list = mainComp.GetChild("list").asList;
        m_listdi = mainComp.GetChild("listdi").asList;
        m_r = mainComp.GetChild("rank").asTextField;
        m_r.text = "榜外";
    }

    public override void Init()
    {
        base.Init();
        IsNew = false;
        m_Save = TowerSave.Loads();
        m_rank = RankSave.Loads();
        InitLiat();
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
    }

    public override void Close(float time = 10)
    {
        base.Close(time);
        GameUtils.UiMgr.LoadUI<TowerUI>(null);
    }

    public void InitLiat()
    {
        // With no entries no renderer is bound, so SetBeforeDay is never reached and beforeday
        // stays as loaded.
        if (m_rank.rankdata.Count <= 0)
        {
            m_listdi.visible = true;
        }
        else
        {
            m_listdi.visible = false;
            m_list.itemRenderer = RendererItems;
            m_list.numItems = m_rank.rankdata.Count;
        }
    }

    void RendererItems(int index, GObject obj)
    {
        GLabel btn = obj.asLabel;

        // Rows 0 to 2 each get their own levelCtrl page; every later row shares page 3.
        if (index <= 2)
        {
            btn.GetController("levelCtrl").SetSelectedIndex(index);
        }
        else
        {
            btn.GetController("levelCtrl").SetSelectedIndex(3);
        }

        btn.GetChild("rank").asTextField.text = StringTool.toString(index + 1);
        btn.GetChild("layer").asTextField.text = StringTool.toString(m_rank.rankdata[index].layer);
        // Times of five characters or fewer get an "00:" prefix, e.g. "03:15" becomes "00:03:15",
        // so every entry shows the same number of fields.
        btn.GetChild("time").asTextField.text = m_rank.rankdata[index].time.Length <= 5
            ? $"{"00:"}{m_rank.rankdata[index].time}"
            : m_rank.rankdata[index].time;
        btn.GetChild("name").asTextField.text = m_rank.rankdata[index].name;
        if (m_rank.rankdata[index].id == m_phoneOnly)
        {
            // A lower number is a better rank: with 10 stored, position 4 gives arrow page 1,
            // position 12 gives page 2, and position 10 gives page 0.
            if (index + 1 < m_rank.beforeday)
            {
                IsNew = true;
                btn.GetController("arrowCtrl").SetSelectedIndex(1);
            }
            else if (index + 1 > m_rank.beforeday)
            {
                btn.GetController("arrowCtrl").SetSelectedIndex(2);
            }
            else
            {
                btn.GetController("arrowCtrl").SetSelectedIndex(0);
            }

            m_r.text = StringTool.toString(index + 1);
            btn.GetController("ctrl").SetSelectedIndex(IsNew ? 3 : 1);

            rn = index + 1;
        }

        // The write-back is tied to the final index, so the saved value is whatever rn holds once
        // that row renders.
        if (index == m_rank.rankdata.Count - 1)
        {
            m_rank.SetBeforeDay(rn);
        }
    }
}

public class RankSave : SaveManager.SaveDate
{
    public enum SaveKey
    {
        Time,
        LayerDic,
        TimeDic,
        Rank,
        RankData,
        BeforeDay
    }

    /// <summary>
    /// Each storage key joins the SaveManager key number with the field's enum number as text, so
    /// the two fields never share a key.
    /// </summary>
    public static SaveManager.SaveKey key = SaveManager.SaveKey.RankSave;
    public static string rd = $"{(int) key}{(int) SaveKey.RankData}";
    public static string bd = $"{(int) key}{(int) SaveKey.BeforeDay}";

    public List<Info> rankdata = new List<Info>();
    /// <summary>
    /// 1-based rank from the previous visit; 51 is used until a value has been saved.
    /// </summary>
    public int beforeday = 51;

    public static RankSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<RankSave>(key);
    }

    public override void Save()
    {
        List<Action> saveTime = new List<Action>();
        // Both writes are queued as actions for Timer to run after 0.1 seconds instead of being
        // written at once.
        saveTime.Add(() => { SaveGame.Save<List<Info>>(rd, rankdata); });
        saveTime.Add(() => { SaveGame.Save<int>(bd, beforeday); });
        Timer.Instance.Add(0.1f, saveTime);
    }

    public override void Load()
    {
        // The current field values act as defaults when nothing is stored yet.
        rankdata = SaveGame.Load<List<Info>>(rd, rankdata);
        beforeday = SaveGame.Load<int>(bd, beforeday);
    }

    public override void Init()
    {
    }

    public void Initdata()
    {
        // The handler is registered before the request so the reply is caught; it removes itself
        // after the first reply.
        vp_GlobalEvent<ServerData>.Register("RankData", SetrankData);
        GameUtils.Request();
    }

    private void SetrankData(ServerData serverData)
    {
        // The whole list is replaced by the server data, then saved.
        rankdata = serverData.data;

        Save();
        vp_GlobalEvent<ServerData>.Unregister("RankData", SetrankData);
    }

    public void SetBeforeDay(int _day)
    {
        beforeday = _day;
        Save();
    }
}

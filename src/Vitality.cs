/*
 * Tracks stamina as a singleton. It loads the saved value and timestamp through VitalityData and
 * credits points regained while away, one per VitalityToMiss seconds, up to maxVitality. Timer
 * callbacks add a point each period and refresh a menu text, which shows the count or, at zero,
 * the time until the next point. InitUiVitality has to run before any text update, because
 * UpdataVitality writes to m_text and reads tipReply.
 */
using BayatGames.SaveGamePro;
using DG.Tweening;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Vitality : Singleton<Vitality>
{
    /// <summary>
    /// Timed and offline regeneration stop at maxVitality. Explicit changes are clamped to the
    /// range from -maxVitality to maxVitalitys.
    /// </summary>
    public int maxVitality = 100;//精力上限
    public int maxVitalitys = 99999;//精力存储上限
    public int curVitality;//当前精力

    public int VitalityToMiss = 300;//1精力  300秒

    /// <summary>
    /// Null until AfkVitality loads it, and every other method reads it.
    /// </summary>
    VitalityData data;

    /// <summary>
    /// Kept so each restart can remove the previous timer before adding a new one.
    /// </summary>
    Timer.TimerProc tipReply;
    Timer.TimerProc tipReplyAwait;

    private GObject m_text;

    public Vitality() { }

    /// <summary>
    /// 初始菜单精力
    /// </summary>
    public void InitUiVitality(GObject text)
    {
        Init();
        m_text = text;
        Reset();
    }

    public void Init()
    {
        AfkVitality();
    }

    /// <summary>
    /// 离线恢复精力
    /// </summary>
    public void AfkVitality()
    {
        data = VitalityData.Loads();

        DateTime now = TimeTool.CutTime();
        DateTime then = TimeTool.GetDate(data.uptime);

        float seconds = TimeTool.GetSecondsDelta(now, then);

        // Example: 1500 s away gives 5 points. From a saved 98 that is capped to 2. A saved 120
        // gives -20, which credits nothing.
        float vitality = seconds / VitalityToMiss;
        if (vitality > 0 && data.vitality + vitality > maxVitality)
        {
            vitality = maxVitality - data.vitality;
        }
        debug.log("实际离线精力:", vitality);
        // uptime advances only when at least one point is credited, so time worth less than a
        // point carries over to the next check.
        if (vitality >= 1)
        {
            curVitality = MathTool.toClamp(data.vitality + MathTool.toInt(vitality), -maxVitality, maxVitalitys);
            data.vitality = curVitality;
            data.uptime = TimeTool.GetNows(now);
            data.Save();
        }
    }

    /// <summary>
    /// 重置回复
    /// </summary>
    public void Reset()
    {
        // Restarts the regeneration timer from a full period, starts the per-second refresh only
        // at zero, then redraws.
        ReplyVitality();
        ReplyAwait();
        UpdataVitality();
    }

    /// <summary>
    /// 增加精力
    /// </summary>
    public void AddVitality(int Num)
    {
        // A negative Num reduces stamina. The result is clamped and saved with a new timestamp.
        data.vitality += Num;
        data.vitality = MathTool.toClamp(data.vitality, -maxVitality, maxVitalitys);
        data.uptime = TimeTool.GetNow();
        data.Save();
        Reset();
    }

    /// <summary>
    /// 消耗精力
    /// </summary>
    public bool InLevelConsume(int consume)
    {
        bool r = false;
        // Deducts only when enough stamina remains, so success never leaves the value negative.
        // Example: 100 minus 6 gives 94 and true.
        if (data.vitality - consume >= 0)
        {
            // At or above the cap, no time was accruing, so the timestamp moves to now. Offline
            // regeneration then starts from the spend.
            if (data.vitality >= maxVitality) { data.uptime = TimeTool.GetNow(); }
            data.vitality -= consume;
            data.Save();
            r = true;
        }

        // At zero the text switches to a per-second countdown to the next point.
        if(data.vitality == 0) { ReplyAwait(); }

        UpdataVitality();

        if (!r)
        {

            GameUtils.ShowTips("精力不足!");
            GameUtils.ShowConfirmBox(string.Format("精力不足，是否前往商城购买"), succ =>
            {
                if (succ)
                {
                    //打开商城购买精力页面
                    GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 7);
                    GameUtils.UiMgr.CloseUI<ChapterUI>();
                }
            }, "确定", "取消");
        }
        return r;
    }

    /// <summary>
    /// 获取满体力时间
    /// </summary>
    public string GetReplyMaxVitalityTiem()
    {
        if (data.vitality >= maxVitality)
        {
            return "精力已经恢复满了";
        }
        // Example: 90 stamina gives 10 × 300 = 3000 s, so 0 h and 50 minutes. The integer division
        // happens before Floor.
        int sec = (maxVitality - data.vitality) * VitalityToMiss;
        int h = (int)Mathf.Floor(sec / 3600);
        int m = (int)Mathf.Floor(sec / 60) % 60;
        string mt = h == 0 ? string.Format("{0}分钟", m) : string.Format("{0}小时{1}分钟", h, m.ToString("D2"));
        string st = string.Format("每5分钟恢复1点精力\n预计{0}后恢复到100", mt);
        return st;
    }

    /// <summary>
    /// 倒计时结束刷新精力数值 精力为0也刷新 循环ReplyAwait
    /// </summary>
    public void UpdataVitality()
    {
        if (data.vitality == 0)
        {
            // At zero it shows tipReply's time formatted as a countdown; otherwise it shows the
            // number.
            m_text.text = TimeTool.FormatTime(MathTool.toInt(tipReply.time));
        }
        else
        {
            m_text.text = StringTool.toString(data.vitality);
        }
    }

    /// <summary>
    /// 回复精力  清除之前的计时并重新开始计时
    /// </summary>
    public void ReplyVitality()
    {
        Timer.Instance.Remove(tipReply);
        // The callback re-arms the timer itself, so regeneration keeps going. It adds a point only
        // while below maxVitality.
        tipReply = Timer.Instance.Add((float)VitalityToMiss, 1, () =>
        {
            if (data.vitality < maxVitality)
            {
                data.vitality++;
                data.uptime = TimeTool.GetNow();
                data.Save();
            }
            UpdataVitality();
            ReplyVitality();
        });
    }

    /// <summary>
    /// 等待倒计时
    /// </summary>
    public void ReplyAwait()
    {
        // Runs only at zero and re-arms every second for the countdown text. It stops by itself
        // once stamina rises above zero.
        if (data.vitality > 0)
        {
            return;
        }
        Timer.Instance.Remove(tipReplyAwait);
        tipReplyAwait = Timer.Instance.Add(1, 1, () =>
        {
            UpdataVitality();
            ReplyAwait();
        });
    }
}

public class VitalityData : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.VitalitySave;
    /// <summary>
    /// Each key joins the numeric value of VitalitySave with the field's SaveKey number.
    /// </summary>
    static string vv = string.Format("{0}{1}", (int)key, (int)SaveKey.Vitality);
    static string vt = string.Format("{0}{1}", (int)key, (int)SaveKey.times);
    public enum SaveKey
    {
        Vitality = 0,
        times = 1
    }

    public int vitality;
    public int uptime;

    public static VitalityData Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<VitalityData>(key);
    }

    public override void Init()
    {
        // Default for a new save: full stamina, timestamped now.
        vitality = 100;
        uptime = TimeTool.GetNow();
    }

    public override void Load()
    {
        // The current field values are passed as defaults, so Init's values are used when nothing
        // has been saved yet.
        vitality = SaveGame.Load(vv, vitality);
        uptime = SaveGame.Load(vt, uptime);
    }

    public override void Save()
    {
        SaveGame.Save(vv, vitality);
        SaveGame.Save(vt, uptime);
    }
}

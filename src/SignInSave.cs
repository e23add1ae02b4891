/*
 * Persistent sign-in progress: a per-reward state map, the number of claims, the last claim time
 * and today's claim flag. Each field is stored under its own SaveGame key. Those keys are built
 * from this save's key number followed by a suffix. FirstTime resets everything on a new day when
 * no claim is in progress or 18 or more have been made. Prize records one claim and saves straight
 * away.
 */
using BayatGames.SaveGamePro;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInSave : SaveManager.SaveDate
{
  public static SaveManager.SaveKey key = SaveManager.SaveKey.SignInSave;
  /// <summary>
  /// Each key is the save key's number with a suffix appended; key number 3 would give "30" here
  /// and "310" for LunchTime. Suffixes equal the positions of the matching names in the nested
  /// SaveKey enum.
  /// </summary>
  private static string sk = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 0);
  private static string mk = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 2);
  private static string nk = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 4);
  private static string st = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 6);
  private static string mb = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 7);
  private static string tc = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 8);
  private static string nt = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 9);
  private static string lt = string.Format("{0}{1}", (object) (int) SignInSave.key, (object) 10);
  /// <summary>
  /// Reward id to state; Init writes 1 and Prize writes 3.
  /// </summary>
  public Dictionary<int, int> SignInState = new Dictionary<int, int>();
  public int month;
  public int SignInNum;
  public int SignInTime;
  public int monthOverBag = 2;
  public bool todayCan;
  public int NightTime;
  public int LunchTime;

  public static SignInSave Loads() => Singleton<SaveManager>.Instance.GetSaveKey<SignInSave>(SignInSave.key);

  public override void Load()
  {
    // Each Load passes the current field as the fallback, so missing keys keep the field's
    // existing value.
    this.SignInState = SaveGame.Load<Dictionary<int, int>>(SignInSave.sk, this.SignInState);
    this.month = SaveGame.Load<int>(SignInSave.mk, this.month);
    this.SignInNum = SaveGame.Load<int>(SignInSave.nk, this.SignInNum);
    this.SignInTime = SaveGame.Load<int>(SignInSave.st, this.SignInTime);
    this.monthOverBag = SaveGame.Load<int>(SignInSave.mb, this.monthOverBag);
    this.todayCan = SaveGame.Load<bool>(SignInSave.tc, this.todayCan);
    this.NightTime = SaveGame.Load<int>(SignInSave.nt, this.NightTime);
    this.LunchTime = SaveGame.Load<int>(SignInSave.lt, this.LunchTime);
  }

  public override void Save()
  {
    SaveGame.Save<Dictionary<int, int>>(SignInSave.sk, this.SignInState);
    SaveGame.Save<int>(SignInSave.mk, this.month);
    SaveGame.Save<int>(SignInSave.nk, this.SignInNum);
    SaveGame.Save<int>(SignInSave.st, this.SignInTime);
    SaveGame.Save<int>(SignInSave.mb, this.monthOverBag);
    SaveGame.Save<bool>(SignInSave.tc, this.todayCan);
    SaveGame.Save<int>(SignInSave.nt, this.NightTime);
    SaveGame.Save<int>(SignInSave.lt, this.LunchTime);
  }

  public override void Init()
  {
    this.SignInState.Clear();
    // Every CSV reward id is reset to state 1; a repeated id would make Add throw.
    for (int index = 0; index < CSV.SignIns.Instance().num(); ++index)
    {
      string str = CSV.SignIns.Instance().getById(index.ToString(), "ID");
      this.SignInState.Add(StringTool.toInt(str), 1);
    }
    // SignInTime and month are not reset here, so the next new-day check still compares against
    // the last claim.
    this.SignInNum = 0;
    this.monthOverBag = 2;
    this.todayCan = true;
  }

  public void FirstTime(DateTime time)
  {
    // Skips the reset while 1 to 17 claims exist; 0 or 18 and more allow it, e.g. 18 claims and a
    // new day start a fresh cycle.
    if (this.SignInNum < 18 && this.SignInNum > 0)
      return;
    DateTime dateTime = TimeTool.GetDate(this.SignInTime);
    if (!TimeTool.isNewDay(time, dateTime))
      return;
    this.Init();
    this.Save();
  }

  public int GetSignInPos(DateTime time)
  {
    DateTime dateTime = TimeTool.GetDate(this.SignInTime);
    // After 3 claims, a new day gives position 3 (the next slot); the same day gives 2 (the slot
    // already claimed).
    return TimeTool.isNewDay(time, dateTime) ? this.SignInNum : this.SignInNum - 1;
  }

  public void ReToday(DateTime time)
  {
    DateTime dateTime = TimeTool.GetDate(this.SignInTime);
    if (!TimeTool.isNewDay(time, dateTime))
      return;
    // Only a new day reopens claiming; same-day calls change nothing.
    this.todayCan = true;
    this.Save();
  }

  public void Prize(int Sky, int time)
  {
    debug.log((object) Sky, (byte) 0);
    // Marks this reward claimed, counts it and stamps the claim time before saving.
    this.SignInState[Sky] = 3;
    ++this.SignInNum;
    this.SignInTime = time;
    this.Save();
  }

  public enum SaveKey
  {
    SignInState,
    BoxState,
    month,
    Day,
    SignInNum,
    RetroactiveNum,
    SignInTime,
    MonthOverBag,
    TodayCan,
    NightTime,
    LunchTime,
  }
}

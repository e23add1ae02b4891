/*
 * One daily sign-in reward cell. SetData reads the CSV row for its id, builds a commodity bag and
 * shows its first item. It then sets the claim button and glow effect from the state it was given.
 * A click asks TimeTool for network time. Only on success, on a new day after the save's
 * SignInTime and in the CanGet state, does it grant the reward. It then records the claim in
 * SignInSave, clears todayCan, hides the activity flags, stops the glow and has SignInUI rebuild
 * its list.
 */
using FairyGUI;
using FairyGUI.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInItem : UISubPanel
{
  private CSV.SignIns.line m_data;
  private SignInItem.GetStat m_state;
  private Controller m_get;
  private GButton m_GetBtn;
  private SignInSave m_save;
  private int CutTime;
  /// <summary>
  /// Records whether the last network time request succeeded.
  /// </summary>
  private bool onTime = true;
  private int m_id;
  private SignInUI m_ui;
  public CommodityBag m_CommData;
  public GLabel item;
  public FguiWrapper m_signinWrapper;

  public override void ConstructFromXML(XML cxml)
  {
    base.ConstructFromXML(cxml);
    this.m_get = this.GetController("get");
    this.item = this.GetChild("item").asLabel;
    this.m_GetBtn = this.GetChild("GetBtn").asButton;
    this.m_signinWrapper = new FguiWrapper(this.GetChild("effect").asGraph, "VFX_UI_FangKuang");
  }

  public override void RegisterAllMessages() => this.m_GetBtn.asButton.onClick.Add(new EventCallback0(this.OnGetBtn));

  public override void UnregisterAllMessages() => this.m_GetBtn.asButton.onClick.Remove(new EventCallback0(this.OnGetBtn));

  /// <summary>
  /// state is cast to GetStat (1 NotGet, 2 CanGet, 3 AlreadyGet); the CSV row's commodity must
  /// yield at least one item, because element 0 is read.
  /// </summary>
  public void SetData(SignInUI ui, int id, SignInSave save, int state, int sky)
  {
    this.m_ui = ui;
    this.m_save = save;
    this.m_id = id;
    this.m_data = CSV.SignIns.getline(id.ToString());
    this.m_CommData = CommodityBag.CreateCommodity((int) this.m_data.CommdityID, AssetType.RMB);
    this.m_state = (SignInItem.GetStat) state;
    CommodityItemBag commodityItem = this.m_CommData.commodityItems[0];
    GameUtils.SetItemRahmen(this.item, commodityItem, false, true);
    // Starts on page 1; UpBtn moves to page 0 only for AlreadyGet.
    this.m_get.SetSelectedIndex(1);
    this.UpBtn();
  }

  /// <summary>
  /// Countersign and Expire match no case, so button and glow stay as they were.
  /// </summary>
  public void UpBtn()
  {
    switch (this.m_state)
    {
      case SignInItem.GetStat.NotGet:
        this.m_GetBtn.visible = false;
        break;
      case SignInItem.GetStat.CanGet:
        // CanGet starts the glow and shows the button.
        this.m_GetBtn.visible = true;
        GameUtils.PlayUiEffect(ref this.m_signinWrapper);
        break;
      case SignInItem.GetStat.AlreadyGet:
        this.m_get.SetSelectedIndex(0);
        this.m_GetBtn.visible = false;
        break;
    }
  }

  /// <summary>
  /// The claim itself runs later in OnTime when TimeTool reports back.
  /// </summary>
  public void OnGetBtn() => TimeTool.NetTime(new Action<NetTimeBag>(this.OnTime));

  private void OnTime(NetTimeBag obj)
  {
    if (obj._netState == NetState.Succeed)
    {
      this.onTime = true;
      // Claims need a new day relative to the last recorded SignInTime; on the same day a failure
      // tip with the net state number is shown instead.
      if (TimeTool.isNewDay(obj._dateTime, TimeTool.GetDate(this.m_save.SignInTime)))
      {
        // A non-CanGet cell on a new day does nothing and shows no message.
        if (this.m_state == SignInItem.GetStat.CanGet)
        {
          this.m_state = SignInItem.GetStat.AlreadyGet;
          GameUtils.ShowRewardPanel(this.m_CommData);
          // Prize saves the state, count and time; todayCan is then cleared and saved again.
          this.m_save.Prize(this.m_id, TimeTool.GetNow(obj._dateTime));
          this.UpBtn();
          this.m_save.todayCan = false;
          this.m_save.Save();
          ActBaseUI.m_signinflag.visible = false;
          GameUtils.BattleUi.m_activityflag.visible = false;
          GameUtils.DestroyUiEffect(ref this.m_signinWrapper, false);
          this.m_ui.UpSignInList();
        }
      }
      else
        GameUtils.ShowTips("网络连接失败5" + (int) obj._netState);
    }
    else
    {
      // On network failure nothing is granted and a tip ends with the numeric net state.
      this.onTime = false;
      GameUtils.ShowTips("网络连接失败!" + (int) obj._netState);
    }
  }

  /// <summary>
  /// Numbering starts at 1, so NotGet and AlreadyGet equal the 1 and 3 stored by SignInSave.
  /// </summary>
  public enum GetStat
  {
    NotGet = 1,
    CanGet,
    AlreadyGet,
    Countersign,
    Expire,
  }
}

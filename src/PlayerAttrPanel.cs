/*
 * Shows the player's HP, MP and experience bars and a list of attribute rows, rebuilding them all
 * in Refresh from PlayerManager's strategy and the hero's attribute data. Init fetches the
 * strategy again before the first Refresh, and Reset repeats Refresh when the panel reopens.
 */
using UnityEngine;
using FairyGUI;

public class PlayerAttrPanel : UISubPanel
{
  private GList                             m_AllBagList;
  private GProgressBar                      m_hpPb;
  private GProgressBar                      m_mpPb;
  private GProgressBar                      m_expPb;
  private Controller                        m_arrowCtrl;

  private PlayerAttrStrategy                m_playeAttrStrategy;

  public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
  {
    base.ConstructFromXML(cxml);
    m_playeAttrStrategy     = GameUtils.GetModule<PlayerManager>().m_Strategy;

    m_AllBagList            = GetChild("allBagList").asList;
    m_hpPb                  = GetChild("HpProgress").asProgress;
    m_mpPb                  = GetChild("MpProgress").asProgress;
    m_expPb                 = GetChild("ExpProgress").asProgress;
    m_arrowCtrl             = GetController("arrowCtrl");
  }

  public override void Init(object _obj = null)
  {
    base.Init();
    m_playeAttrStrategy     = GameUtils.GetModule<PlayerManager>().m_Strategy;
    Refresh();
  }

  /// <summary>
  /// 再次打开后复原
  /// </summary>
  public override void Reset(object _obj = null)
  {
    Refresh();
  }

  /// <summary>
  /// 刷新
  /// </summary>
  public override void Refresh()
  {
    Attr _attr                      = m_playeAttrStrategy.GetCurAttr();
    m_hpPb.max                      = _attr.MaxHp;
    m_hpPb.value                    = _attr.Hp;
    m_mpPb.max                      = _attr.MaxMp;
    m_mpPb.value                    = _attr.Mp;
    m_expPb.max                     = GameUtils.Hero.m_PlayeAttrStrategy.Attr.m_nextMaxExp;
    m_expPb.value                   = GameUtils.Hero.m_PlayeAttrStrategy.Attr.m_Exp;
    // The renderer captures _attr from this call, so each row shows the values as of the last
    // Refresh.
    m_AllBagList.itemRenderer       = (int index, GObject item) =>
    {
      // Rows start at AttrType value 6: row 0 maps to 6 and row 24, the last of 25, maps to 30.
      AttrType _attrType            = (AttrType)(index + 6);
      item.asLabel.title            = _attr.GetName(_attrType);
      // Child 1 of each row holds the value text, and the row's title holds the name.
      item.asCom.GetChildAt(1).text = _attr.GetValueName(_attrType);
    };
    m_AllBagList.numItems           = 25;
  }
}

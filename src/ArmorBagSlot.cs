/*
 * A bag grid cell that shows one of five states by turning the showCtrl page whose index equals
 * the ShowType value. The SetData overloads fill it with an armor piece or a material item, and
 * SetEmty and SetLock switch it to placeholder states. While batch resolve is on (m_inResolve), a
 * click on armor toggles it between Armor and Resolve and reports the slot index and the new
 * selection through the callback given to SetData. Otherwise a click opens the armor details, the
 * slot unlock prompt or the item info, depending on the state. The armor "new" marker is copied to
 * a flag on the battle UI each time it changes.
 */
using System;
using FairyGUI;
using UnityEngine;

public class ArmorBagSlot : UISubPanel
{
  /// <summary>
  /// SetType casts these values straight to showCtrl page indices, so their order must match the
  /// controller pages: Empty 0, Armor 1, Lock 2, Resolve 3, Mat 4.
  /// </summary>
  private enum ShowType
  {
    Empty,
    Armor,
    Lock,
    Resolve,
    Mat
  }

  private Controller       m_showCtrl;
  private Controller       m_lockCtrl;
  private GObject          m_btn;
  private GLoader          m_icon;
  private GLoader          m_quaIcon;
  private GLoader          m_bgIcon;
  private GObject          m_new;
  private GObject          m_txt;
  private GLoader          m_TagIcon;
  /// <summary>
  /// Read only in the Armor and Resolve paths, while m_itemData is read only for Mat. Neither is
  /// cleared when the other kind of data is set.
  /// </summary>
  private ArmorData        m_data;
  private ItemEntity       m_itemData;
  /// <summary>
  /// Called with the slot index and true when the slot turns to Resolve, and with false when it
  /// turns back to Armor.
  /// </summary>
  private Action<int, bool>     m_resolveAct;
  private ShowType         m_curType;
  /// <summary>
  /// Set by SetResolveStatus and reset to false by every SetData overload. SetType reads it to
  /// decide whether the new marker may show.
  /// </summary>
  private bool             m_inResolve;
  private int              m_index;

  public ArmorData Data { get { return m_data; } }
  public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
  {
    base.ConstructFromXML(cxml);

    m_showCtrl = GetController("showCtrl");
    m_lockCtrl = GetController("lockCtrl");
    m_btn      = GetChild("btn");
    m_icon     = GetChild("icon").asLoader;
    m_quaIcon  = GetChild("quaIcon").asLoader;
    m_bgIcon   = GetChild("bgIcon").asLoader;
    m_TagIcon  = GetChild("tag").asLoader;
    m_new      = GetChild("new");
    m_txt      = GetChild("txt");
  }

  public override void RegisterAllMessages()
  {
    base.RegisterAllMessages();

    m_btn.onClick.Add(DoClickAct);
  }

  public override void UnregisterAllMessages()
  {
    base.UnregisterAllMessages();
    // Clear drops every click handler on m_btn, not only DoClickAct.
    m_btn.onClick.Clear();
  }

  public void SetData(ArmorData _data, int _index, Action<int, bool> _resolveAct)
  {
    m_data        = _data;
    m_index       = _index;
    m_resolveAct  = _resolveAct;
    m_inResolve   = false;
    // The icon name is the armor's Icon with "_UI" appended.
    m_icon.url    = IconManager.GetUrlByFairyAtals("EquipUiIcon", m_data.Icon + "_UI");
    m_quaIcon.url = IconManager.GetQualityFrame(m_data.Quality);
    m_bgIcon.url  = IconManager.GetEquipQualityBg(m_data.Quality);
    m_TagIcon.url = IconManager.GetQualityTag(m_data.QualityTag());
    m_txt.text    = string.Format("{0}级", _data.Level);
    // lockCtrl page 1 shows the lock marker and page 0 hides it.
    m_lockCtrl.SetSelectedIndex(m_data.IsLock ? 1 : 0);
    SetType(ShowType.Armor);
  }

  public void SetData(ItemEntity _item)
  {
    m_itemData        = _item;
    m_inResolve       = false;
    m_icon.icon       = IconManager.GetUrlByFairyAtals(_item.Data.atlas, _item.Data.icon);
    m_quaIcon.url     = IconManager.GetQualityFrame((int)_item.Data.level);
    m_txt.text        = ObscuredTool.toString(_item.Count);
    m_lockCtrl.SetSelectedIndex(0);
    m_TagIcon.url     = null;
    SetType(ShowType.Mat);
  }

  /// <summary>
  /// This overload also records the index, and the count goes into m_new instead of m_txt.
  /// </summary>
  public void SetData(ItemEntity _item, int _index)
  {
    m_itemData        = _item;
    m_index           = _index;
    m_inResolve       = false;
    m_icon.icon       = IconManager.GetUrlByFairyAtals(_item.Data.atlas, _item.Data.icon);
    m_quaIcon.url     = IconManager.GetQualityFrame((int)_item.Data.level);
    m_new.text        = ObscuredTool.toString(_item.Count);
    m_lockCtrl.SetSelectedIndex(0);
    m_TagIcon.url     = null;
    SetType(ShowType.Mat);
  }

  public void SetEmty()
  {
    SetType(ShowType.Empty);
  }

  public void SetLock()
  {
    SetType(ShowType.Lock);
  }

  public void SetResolveStatus(bool _active)
  {
    // Stored before any SetType call, because SetType reads it when it decides the new marker's
    // visibility.
    m_inResolve = _active;

    // Leaving resolve mode while selected goes back to Armor, and SetType then restores the new
    // marker. Entering resolve mode on an Armor slot only hides the marker. Empty, Lock and Mat
    // slots just record the flag.
    if (m_curType == ShowType.Resolve && !m_inResolve)
    {
      SetType(ShowType.Armor);
    }
    else if(m_curType == ShowType.Armor)
    {
      if (m_inResolve)
      {
        m_new.visible = false;
        // The battle UI flag follows whichever slot updated its marker last.
        GameUtils.BattleUi.m_bagflag.visible = m_new.visible;
      }
      else
      {
        m_new.visible = m_data.IsNew;
        GameUtils.BattleUi.m_bagflag.visible = m_new.visible;
      }
    }
  }

  private void DoClickAct()
  {
    switch (m_curType)
    {
      case ShowType.Armor:
        if (m_inResolve)
        {
          // Locked armor cannot be selected for resolve, and in that case the callback is never
          // called.
          if (m_data.IsLock)
          {
            GameUtils.ShowTips("请先解锁装备");
            return;
          }

          // The page changes first, then the panel is told, so its selection count includes this
          // slot.
          SetType(ShowType.Resolve);
          m_resolveAct(m_index, true);
        }
        else
        {
          if (Data.NewClick())
          {
            m_new.visible = false;
            GameUtils.BattleUi.m_bagflag.visible = m_new.visible;
          }

          // The detail panel loads asynchronously, and Show runs in the load callback with this
          // slot's armor.
          GameUtils.UiMgr.LoadUI<EquipPanel>(ui => { ui.Show(m_data, false, false); }, null);
        }
        break;
      case ShowType.Lock:
        Singleton<BagMgr>.Instance.ShowSlotUnlock();
        break;
      case ShowType.Resolve:
        SetType(ShowType.Armor);
        // Clicking a selected slot deselects it and reports false for the same index.
        m_resolveAct(m_index, false);
        break;
      case ShowType.Mat:
        GameUtils.ShowItemInfo(m_itemData.Data);
        break;
      default:
        break;
    }
  }

  private void SetType(ShowType _type)
  {
    m_curType = _type;
    m_showCtrl.SetSelectedIndex((int)_type);

    // The marker is touched only in Armor outside resolve mode. In every other state m_new keeps
    // its last visibility and text.
    if (m_curType == ShowType.Armor && !m_inResolve)
    {
      m_new.visible = m_data.IsNew;
      GameUtils.BattleUi.m_bagflag.visible = m_new.visible;
    }

    if (_type == ShowType.Empty)
    {
      // Switching to Empty clears any lock marker left over from armor that was shown earlier in
      // this reused cell.
      m_lockCtrl.SetSelectedIndex(0);
    }
  }

  /// <summary>
  /// Unlike a click, this neither checks IsLock nor calls m_resolveAct. The caller skips locked
  /// armor and records the selection itself.
  /// </summary>
  public void SwitchResolveSelect(bool _select)
  {
    if (_select)
    {
      SetType(ShowType.Resolve);
    }
    else
    {
      SetType(ShowType.Armor);
    }
  }
}

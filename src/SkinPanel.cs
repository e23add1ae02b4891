/*
 * Drives a skin panel where the player browses weapon skins by tab, then buys, crafts, enhances,
 * tries on, equips or removes them. Init loads the SkinSave record and opens the tab matching the
 * current weapon. Each refresh first updates every skin's saved state from ownership and item
 * counts, then sorts the skins into three per-weapon lists and has the list render the active one.
 * Item buttons open confirm boxes whose callbacks spend diamonds, items or a platform payment,
 * write the save and schedule another refresh. The shared default button acts on the last clicked
 * row, in whichever mode ItemClick or DefaultSkin last chose.
 */
using System;
using System.Collections.Generic;
using CSV;
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;

public class SkinPanel : UISubPanel
{
	/// <summary>
	/// Mode of the shared default button, recorded in m_btnTyp by SetBtnType and read by
	/// DefaultSkin to decide between trying on, equipping and removing.
	/// </summary>
	public enum BtnType
	{
		TryBtn,
		EquipBtn,
		UnfixBnt
	}

	/// <summary>
	/// Tab order of the label list; RefreshData casts the selected tab index straight to this enum,
	/// so the tabs must stay in this order.
	/// </summary>
	private enum SkinType
	{
		OneHandSword,
		Dagger,
		Bow
	}

	private GList m_list;

	private GList m_lablelist;

	private GObject m_showSkin;

	private GObject m_defaultBtn;

	private Controller m_arrowCtrl;

	/// <summary>
	/// Persistent skin record loaded in Init; every skin listed comes from its skinstate keys, and
	/// the equip, try, level and ownership values are read and written through it.
	/// </summary>
	private SkinSave m_Save;

	/// <summary>
	/// Per-weapon rows rebuilt by ClassFy; RendererItem indexes into the one matching Type, so they
	/// must be filled before numItems is set.
	/// </summary>
	private List<Skin.line> OneHandInfo = new List<Skin.line>();

	private List<Skin.line> DaggerInfo = new List<Skin.line>();

	private List<Skin.line> BowInfo = new List<Skin.line>();

	/// <summary>
	/// Row being drawn by the current RendererItem call; it is overwritten for each item.
	/// </summary>
	private CSV.Skin.line m_info;

	private bool isShow = true;

	/// <summary>
	/// Active tab index, 0 to 2, selecting which per-weapon list is rendered.
	/// </summary>
	public int Type;

	public BtnType m_btnTyp;

	/// <summary>
	/// Row last equipped through DefaultSkin, reapplied when the show toggle turns back on; trying
	/// a skin on sets it to null.
	/// </summary>
	private CSV.Skin.line curSkin;

	/// <summary>
	/// Equip label from an earlier row that showed the tried-on or equipped text, cleared when
	/// another skin takes over.
	/// </summary>
	private GObject upTxt;

	/// <summary>
	/// Row of the last clicked or paid item; DefaultSkin and the payment callbacks act on it.
	/// </summary>
	private CSV.Skin.line data;

	private GObject txt;

	/// <summary>
	/// Charge point of the payment in progress; the payment callbacks ignore results for any other
	/// id.
	/// </summary>
	public int m_payid;

	private static Action aox;

	public override void ConstructFromXML(XML cxml)
	{
		base.ConstructFromXML(cxml);
		m_list = GetChild("list").asList;
		m_lablelist = GetChild("labList").asList;
		m_showSkin = GetChild("showSkin").asButton;
		m_arrowCtrl = GetController("arrow");
		m_defaultBtn = GetChild("defaultBtn").asButton;
	}

	/// <summary>
	/// Weapon types 1, 3 and 5 map to tabs 0, 1 and 2, the same codes ClassFy sorts by; any other
	/// type leaves Type as it was, which is 0 the first time.
	/// </summary>
	public override void Init(object _obj = null)
	{
		base.Init(null);
		m_Save = SkinSave.Loads();
		switch (Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
		{
		case 1:
			Type = 0;
			break;
		case 3:
			Type = 1;
			break;
		case 5:
			Type = 2;
			break;
		}
		RefreshData(Type);
	}

	/// <summary>
	/// The order matters: InitData must update the saved states before ClassFy builds the lists,
	/// and the renderer must be set before numItems makes the list draw its items.
	/// </summary>
	public void ReFreshData()
	{
		m_list.RemoveChildren(0, -1, true);
		InitData();
		ClassFy();
		m_list.itemRenderer = RendererItem;
		if (Type == 0)
		{
			m_list.numItems = OneHandInfo.Count;
		}
		else if (Type == 1)
		{
			m_list.numItems = DaggerInfo.Count;
		}
		else if (Type == 2)
		{
			m_list.numItems = BowInfo.Count;
		}
	}

	/// <summary>
	/// Called by the list for each index; index is valid only for the list chosen by Type, which is
	/// the one whose count ReFreshData gave to numItems.
	/// </summary>
	private void RendererItem(int index, GObject obj)
	{
		if (Type == 0)
		{
			m_info = OneHandInfo[index];
		}
		else if (Type == 1)
		{
			m_info = DaggerInfo[index];
		}
		else if (Type == 2)
		{
			m_info = BowInfo[index];
		}
		MatrixFloat matrixFloat = new MatrixFloat();
		List<List<float>> attrList = new List<List<float>>();
		// The attribute matrix comes from the SkinInfo row for this skin's saved level, so the
		// stars and texts follow the level rather than the skin row itself.
		matrixFloat = CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(m_info.ID))).Attribute;
		attrList = matrixFloat.toList();
		GButton gButton = obj.asButton;
		// A single attribute row hides the second star; when that row begins with 999 the first
		// star is hidden as well and no attribute text is written.
		if (attrList.Count == 1)
		{
			if (attrList[0][0] == 999f)
			{
				gButton.GetChild("star1").asImage.visible = false;
				gButton.GetChild("star2").asImage.visible = false;
			}
			else
			{
				gButton.GetChild("Attr1").asTextField.text = CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(m_info.ID))).SkinExplain;
				gButton.GetChild("star2").asImage.visible = false;
			}
		}
		else
		{
			gButton.GetChild("Attr1").asTextField.text = CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(m_info.ID))).SkinExplain;
			gButton.GetChild("Attr2").asTextField.text = CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(m_info.ID))).SkinExplainT;
			gButton.GetChild("star2").asImage.visible = true;
		}
		gButton.GetChild("str").asTextField.text = CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(m_info.ID))).SkinsExplain;
		Controller stateCtrl = gButton.GetController("stateCtrl");
		gButton.GetChild("Icon").asLoader.url = IconManager.GetUrlByFairyAtals(m_info.listatlas, m_info.bigicon);
		GProgressBar progressBar = gButton.GetChild("intensifyBar").asProgress;
		GProgressBar progressBar2 = gButton.GetChild("skinProgressBar").asProgress;
		// The state controller is set from the saved state here and again inside the switch, which
		// picks the page and fills in that page's widgets.
		stateCtrl.SetSelectedIndex((int)m_Save.skinstate[StringTool.toInt(m_info.ID)]);
		// The row is copied to a local so the click lambdas keep this item's row; m_info is
		// overwritten by the next item rendered.
		CSV.Skin.line tem = m_info;
		if (tem.SkinsName != "-1")
		{
			gButton.GetChild("pieceNum").asTextField.text = tem.SkinsName;
		}
		switch (m_Save.skinstate[StringTool.toInt(m_info.ID)])
		{
		case SkinSave.Skinstate.SkinPiece:
			stateCtrl.SetSelectedIndex(0);
			gButton.GetChild("icon0").asLoader.url = IconManager.GetUrlByFairyAtals(tem.listatlas, tem.littleicon);
			// Crafting progress: the maximum is the row's PieceCount and the value is the player's
			// count of the PieceType item, e.g. 12 of 30.
			progressBar2.max = (int)tem.PieceCount;
			progressBar2.value = GameUtils.ItemMgr.GetItemCount(StringTool.toInt(tem.PieceType));
			break;
		case SkinSave.Skinstate.SkinBuy:
			stateCtrl.SetSelectedIndex(1);
			// For an owned skin this button enhances it, and is disabled once the saved level
			// reaches 10; for an unowned skin it shows the diamond icon and price.
			if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
			{
				if (m_Save.skinlevel[StringTool.toInt(tem.ID)] >= 10)
				{
					gButton.GetChild("buyBtn").asButton.GetChild("conten").asTextField.text = "已满级";
					gButton.GetChild("buyBtn").asButton.enabled = false;
				}
				else
				{
					gButton.GetChild("buyBtn").asButton.GetChild("conten").asTextField.text = "强化";
				}
			}
			else
			{
				gButton.GetChild("buyBtn").asButton.icon = IconManager.GetCurrencyIcon(AssetType.DIAMOND);
				gButton.GetChild("buyBtn").asButton.title = ObscuredTool.toString(m_info.SkinExpendCount);
			}
			gButton.GetChild("buyBtn").asButton.onClick.Add(delegate
			{
				BuySkin(tem, stateCtrl);
			});
			break;
		case SkinSave.Skinstate.Synthesized:
			stateCtrl.SetSelectedIndex(2);
			gButton.GetChild("syntheticBtn").asButton.onClick.Add(delegate
			{
				SynthesizedSkin(tem, stateCtrl);
			});
			break;
		case SkinSave.Skinstate.StonePiece:
			stateCtrl.SetSelectedIndex(3);
			gButton.GetChild("icon3").asLoader.url = IconManager.GetUrlByFairyAtals(tem.listatlas, tem.littleicon);
			// Enhancement progress uses the SkinInfo row for the current level: its IntensifyCount
			// is the target and the count of its ItemId is the value.
			progressBar.max = (int)CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(tem.ID))).IntensifyCount;
			progressBar.value = GameUtils.ItemMgr.GetItemCount((int)CSV.SkinInfo.getline(m_Save.GetSkinLevel(StringTool.toInt(tem.ID))).ItemId);
			break;
		case SkinSave.Skinstate.Intensify:
		{
			stateCtrl.SetSelectedIndex(4);
			// The effect wrapper is built once per render and handed to intensifySkin, which plays
			// it on a successful enhance.
			FguiWrapper m_qiangHua = new FguiWrapper(gButton.GetChild("qiangHua").asGraph, "VFX_QiangHua_xing");
			gButton.GetChild("intensifyBtn").asButton.onClick.Add(delegate
			{
				intensifySkin(tem, stateCtrl, m_qiangHua);
			});
			break;
		}
		case SkinSave.Skinstate.RmbBuy:
			stateCtrl.SetSelectedIndex(5);
			// Same owned, full-level and price logic as the diamond button, but the price is shown
			// with the RMB currency icon and the click goes to RmbBuySkin.
			if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
			{
				if (m_Save.skinlevel[StringTool.toInt(tem.ID)] >= 10)
				{
					gButton.GetChild("rmbBuyBtn").asButton.GetChild("conten").asTextField.text = "已满级";
					gButton.GetChild("rmbBuyBtn").asButton.enabled = false;
				}
				else
				{
					gButton.GetChild("rmbBuyBtn").asButton.GetChild("conten").asTextField.text = "强化";
				}
			}
			else
			{
				gButton.GetChild("rmbBuyBtn").asButton.icon = IconManager.GetCurrencyIcon(AssetType.RMB);
				gButton.GetChild("rmbBuyBtn").asButton.title = ObscuredTool.toString(m_info.SkinExpendCount);
			}
			gButton.GetChild("rmbBuyBtn").asButton.onClick.Add(delegate
			{
				RmbBuySkin(tem, stateCtrl);
			});
			break;
		}
		// The level text is written first, then overwritten for unowned skins with the
		// not-obtained text, and those skins' level and icon are grayed.
		gButton.GetChild("level").asTextField.text = $"{m_Save.skinlevel[StringTool.toInt(tem.ID)]}{"级"}";
		if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
		{
			gButton.GetChild("level").asTextField.text = $"{m_Save.skinlevel[StringTool.toInt(tem.ID)]}{"级"}";
		}
		else
		{
			gButton.GetChild("level").asTextField.text = $"{"未获得"}";
			gButton.GetChild("level").asTextField.grayed = true;
			gButton.GetChild("Icon").asLoader.grayed = true;
		}
		// When this row is the saved equipped skin, its label is kept in upTxt so equipping or
		// trying on another skin can clear it.
		if (m_Save.curskin == StringTool.toInt(tem.ID))
		{
			gButton.GetChild("equip").asTextField.text = "已装备";
			upTxt = gButton.GetChild("equip").asTextField;
		}
		GObject _txt = gButton.GetChild("equip").asTextField;
		gButton.GetController("qualityCtrl").SetSelectedIndex((int)tem.Skintype);
		gButton.onClick.Add(delegate
		{
			ItemClick(tem, _txt);
		});
	}

	/// <summary>
	/// Records the clicked row and its label for DefaultSkin, then sets the default button's mode:
	/// owned and not equipped gives Equip, owned and equipped gives Remove, unowned and not tried
	/// on gives Try, and the tried-on skin gives Remove.
	/// </summary>
	public void ItemClick(CSV.Skin.line _data, GObject _txt)
	{
		data = _data;
		// Before txt is replaced, a previous label that still shows the tried-on or equipped text
		// becomes upTxt, so the next equip or try can blank it.
		if (txt != _txt && txt != null && (txt.text == "已试穿" || txt.text == "已装备"))
		{
			upTxt = txt;
		}
		txt = _txt;
		if (m_Save.GetSkinHave(StringTool.toInt(_data.ID)))
		{
			if (m_Save.curskin != StringTool.toInt(_data.ID))
			{
				SetBtnType(BtnType.EquipBtn);
				m_defaultBtn.asButton.title = "装备";
				return;
			}
			SetBtnType(BtnType.UnfixBnt);
			m_defaultBtn.asButton.title = "卸下";
			_txt.text = "已装备";
		}
		else if (m_Save.tryskin != StringTool.toInt(_data.ID))
		{
			SetBtnType(BtnType.TryBtn);
			m_defaultBtn.asButton.title = "试穿";
		}
		else
		{
			SetBtnType(BtnType.UnfixBnt);
			m_defaultBtn.asButton.title = "卸下";
			_txt.text = "已试穿";
		}
	}

	/// <summary>
	/// Only works while the current weapon's type matches the skin's WpnType. An owned skin is
	/// enhanced for IntensifyCount diamonds, and only while it is the equipped skin; an unowned one
	/// is bought for SkinExpendCount diamonds. If the player is short of diamonds, the shop
	/// subpanel opens with argument 6.
	/// </summary>
	public void BuySkin(CSV.Skin.line data, Controller ctr)
	{
		if ((int)data.WpnType == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
		{
			if (m_Save.GetSkinHave(StringTool.toInt(data.ID)))
			{
				int id = StringTool.toInt(data.ID);
				if (id != m_Save.curskin)
				{
					GameUtils.ShowTips("请更换当前皮肤");
					return;
				}
				// The cost and the next-level texts come from the SkinInfo row of the current
				// level, looked up before confirming, so the price shown is the price charged.
				CSV.SkinInfo.line line = CSV.SkinInfo.getline(m_Save.GetSkinLevel(id));
				GameUtils.ShowConfirmBox(string.Format("[size=27]强化将会消耗{0}{1}个,确定吗?[/size]\n{2}\n{3}", IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND), line.IntensifyCount, line.NextLevelExplain1, line.NextLevelExplain2), delegate(bool succ)
				{
					if (succ)
					{
						int currency = GameUtils.GetCurrency(AssetType.DIAMOND);
						if (currency >= (int)line.IntensifyCount)
						{
							GameUtils.SetCurrency(AssetType.DIAMOND, -(int)line.IntensifyCount);
							m_Save.SetSkinHave(id, have: true);
							// The refresh is deferred 0.1 seconds through Timer instead of run
							// inside the confirm callback; the level is raised and SkinManeger
							// updated right after scheduling it.
							Timer.Instance.Add(0.1f, 0, delegate
							{
								ReFreshData();
							});
							m_Save.SetSkinLevel(id);
							Singleton<SkinManeger>.Instance.SetSkinData(id);
							GameUtils.ShowTips("强化成功");
						}
						else
						{
							GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
						}
					}
				}, "确定", "取消");
				return;
			}
			int count = (int)data.SkinExpendCount;
			int id2 = StringTool.toInt(data.ID);
			GameUtils.ShowConfirmBox($"是否消耗{count}{IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND)}购买皮肤", delegate(bool succ)
			{
				if (succ)
				{
					int currency = GameUtils.GetCurrency(AssetType.DIAMOND);
					if (currency >= count)
					{
						GameUtils.SetCurrency(AssetType.DIAMOND, -count);
						m_Save.SetSkinHave(id2, have: true);
						Timer.Instance.Add(0.1f, 0, delegate
						{
							ReFreshData();
						});
						// The tower guide event is scheduled 1.5 seconds later only if Tower_1_1
						// was still locked; both unlocks are then set, so only the first purchase
						// triggers it.
						if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
						{
							Timer.Instance.Add(1.5f, 0, delegate
							{
								vp_GlobalEvent.Send("PlayTowerGuide");
								GameUtils.UiMgr.CloseUI<PlayerUI>(10f);
							});
						}
						GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
						GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
						GameUtils.ShowTips("购买成功");
						GameUtils.UiMgr.GetUI<PlayerUI>().SkinEffPlay(data.bigicon);
					}
					else
					{
						GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
					}
				}
			}, "确定", "取消");
		}
		else
		{
			GameUtils.ShowTips("请先装备当前职业武器");
		}
	}

	/// <summary>
	/// Crafting costs PieceCount of the PieceType item. The count is checked again when the player
	/// confirms, because items may have changed while the box was open.
	/// </summary>
	public void SynthesizedSkin(CSV.Skin.line data, Controller ctr)
	{
		if ((int)data.WpnType == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
		{
			int count = (int)data.PieceCount;
			int id = StringTool.toInt(data.PieceType);
			GameUtils.ShowConfirmBox($"是否消耗{count}碎片合成皮肤", delegate(bool succ)
			{
				if (succ)
				{
					if (GameUtils.ItemMgr.GetItemCount(id) >= count)
					{
						GameUtils.ItemMgr.CostItem(id, count);
						m_Save.SetSkinHave(StringTool.toInt(data.ID), have: true);
						Timer.Instance.Add(0.1f, 0, delegate
						{
							ReFreshData();
						});
						GameUtils.ShowTips("合成成功");
						GameUtils.UiMgr.GetUI<PlayerUI>().SkinEffPlay(data.bigicon);
					}
					else
					{
						GameUtils.ShowTips("碎片不足");
					}
				}
			}, "确定", "取消");
		}
		else
		{
			GameUtils.ShowTips("请先装备当前职业武器");
		}
	}

	/// <summary>
	/// Cost and item id are read from the current level's SkinInfo row before the confirm box
	/// opens. On success the effect plays, the items are spent, the level is raised and the panel
	/// refreshes at once rather than after a delay.
	/// </summary>
	public void intensifySkin(CSV.Skin.line data, Controller ctr, FguiWrapper m_qiangHua)
	{
		if ((int)data.WpnType == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
		{
			int id = StringTool.toInt(data.ID);
			int count = (int)CSV.SkinInfo.getline(m_Save.GetSkinLevel(id)).IntensifyCount;
			int itemid = (int)CSV.SkinInfo.getline(m_Save.GetSkinLevel(id)).ItemId;
			GameUtils.ShowConfirmBox($"是否消耗{count}皮肤碎片进行强化", delegate(bool succ)
			{
				if (succ)
				{
					if (GameUtils.ItemMgr.GetItemCount(itemid) >= count)
					{
						GameUtils.PlayUiEffect(ref m_qiangHua);
						GameUtils.ItemMgr.CostItem(itemid, count);
						m_Save.SetSkinLevel(id);
						ReFreshData();
						GameUtils.ShowTips("强化成功");
					}
					else
					{
						GameUtils.ShowTips("碎片不足");
					}
				}
			}, "确定", "取消");
		}
		else
		{
			GameUtils.ShowTips("请先装备当前职业武器");
		}
	}

	/// <summary>
	/// Real-money version of BuySkin: it stores the row in data for the payment callbacks,
	/// registers PayComplete for enhancing or PayCompleteBuy for buying on OnPayComplete, then asks
	/// the platform gateway to pay the row's ChargePoint. The save changes only when that event
	/// reports success for the matching id.
	/// </summary>
	public void RmbBuySkin(CSV.Skin.line _data, Controller ctr)
	{
		data = _data;
		if ((int)_data.WpnType == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
		{
			if (m_Save.GetSkinHave(StringTool.toInt(_data.ID)))
			{
				int id = StringTool.toInt(_data.ID);
				if (id != m_Save.curskin)
				{
					GameUtils.ShowTips("请更换当前皮肤");
					return;
				}
				CSV.SkinInfo.line line = CSV.SkinInfo.getline(m_Save.GetSkinLevel(id));
				GameUtils.ShowConfirmBox(string.Format("[size=27]强化将会消耗{0}{1},确定吗?[/size]\n{2}\n{3}", IconManager.GetCurrencyRichTextUrl(AssetType.RMB), line.RMBCount, line.NextLevelExplain1, line.NextLevelExplain2), delegate(bool succ)
				{
					if (succ)
					{
						vp_GlobalEvent<int, bool>.Register("OnPayComplete", PayComplete);
						MonoSingleton<GameManager>.Instance.platformGateway.Pay((int)line.ChargePoint);
						m_payid = (int)line.ChargePoint;
						debug.log(m_payid);
					}
				}, "确定", "取消");
				return;
			}
			int _count = (int)_data.SkinExpendCount;
			int id2 = StringTool.toInt(_data.ID);
			GameUtils.ShowConfirmBox($"是否使用{_count}{IconManager.GetCurrencyRichTextUrl(AssetType.RMB)}购买皮肤", delegate(bool succ)
			{
				if (succ)
				{
					vp_GlobalEvent<int, bool>.Register("OnPayComplete", PayCompleteBuy);
					MonoSingleton<GameManager>.Instance.platformGateway.Pay((int)_data.ChargePoint);
					m_payid = (int)_data.ChargePoint;
					debug.log(m_payid);
				}
			}, "确定", "取消");
		}
		else
		{
			GameUtils.ShowTips("请先装备当前职业武器");
		}
	}

	/// <summary>
	/// onClickItem.Set replaces any earlier tab handler, while the other events use Add.
	/// </summary>
	public override void RegisterAllMessages()
	{
		base.RegisterAllMessages();
		m_lablelist.onClickItem.Set(OnSwitchLab);
		m_showSkin.onClick.Add(IsShowSkin);
		m_list.scrollPane.onScroll.Add(ArrowControl);
		m_defaultBtn.onClick.Add(DefaultSkin);
	}

	public override void UnregisterAllMessages()
	{
		base.UnregisterAllMessages();
		m_lablelist.onClickItem.Clear();
		m_list.scrollPane.onScroll.Clear();
		m_defaultBtn.onClick.Clear();
	}

	/// <summary>
	/// Turning display off restores the current weapon's own skin by its WpnId. Turning it back on
	/// reapplies curSkin only, so a skin that was just tried on stays hidden.
	/// </summary>
	public void IsShowSkin()
	{
		if (isShow)
		{
			isShow = false;
			Singleton<PlayerEquipMgr>.Instance.RestoreSkin(StringTool.toInt(Singleton<PlayerEquipMgr>.Instance.CurWpn.WpnId));
		}
		else
		{
			isShow = true;
			if (curSkin != null)
			{
				Singleton<PlayerEquipMgr>.Instance.ChangeSkin((int)curSkin.WpnType, StringTool.toInt(curSkin.ID));
			}
		}
	}

	/// <summary>
	/// Acts on the row and label chosen by the last ItemClick and does nothing until an item has
	/// been clicked. The saved curskin and tryskin are kept exclusive: trying sets tryskin and
	/// clears curskin, equipping does the reverse, and removing clears both.
	/// </summary>
	private void DefaultSkin()
	{
		if (data == null || txt == null)
		{
			return;
		}
		switch (m_btnTyp)
		{
		case BtnType.TryBtn:
			if ((int)data.WpnType == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
			{
				curSkin = null;
				if (!isShow)
				{
					// If display had been turned off, the show toggle's controller is set to page
					// 1 and isShow restored, so the toggle matches the skin just applied.
					m_showSkin.asButton.GetController("button").SetSelectedIndex(1);
					isShow = true;
				}
				txt.text = "已试穿";
				if (upTxt != null)
				{
					upTxt.text = string.Empty;
				}
				SetBtnType(BtnType.UnfixBnt);
				m_defaultBtn.asButton.title = "卸下";
				Singleton<PlayerEquipMgr>.Instance.TrySkin((int)data.WpnType, StringTool.toInt(data.ID));
				m_Save.curskin = 0;
				m_Save.tryskin = StringTool.toInt(data.ID);
				m_Save.Save();
				// EquipRefreshed with 1 is sent after the save is written, so listeners read the
				// new curskin and tryskin values.
				vp_GlobalEvent<int>.Send("EquipRefreshed", 1);
			}
			else
			{
				GameUtils.ShowTips("请先装备当前职业武器");
			}
			break;
		case BtnType.EquipBtn:
			if ((int)data.WpnType == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
			{
				curSkin = data;
				if (!isShow)
				{
					m_showSkin.asButton.GetController("button").SetSelectedIndex(1);
					isShow = true;
				}
				txt.text = "已装备";
				if (upTxt != null)
				{
					upTxt.text = string.Empty;
				}
				SetBtnType(BtnType.UnfixBnt);
				m_defaultBtn.asButton.title = "卸下";
				Singleton<PlayerEquipMgr>.Instance.ChangeSkin((int)data.WpnType, StringTool.toInt(data.ID));
				m_Save.curskin = StringTool.toInt(data.ID);
				m_Save.tryskin = 0;
				m_Save.Save();
				vp_GlobalEvent<int>.Send("EquipRefreshed", 1);
			}
			else
			{
				GameUtils.ShowTips("请先装备当前职业武器");
			}
			break;
		case BtnType.UnfixBnt:
			Singleton<PlayerEquipMgr>.Instance.RestoreSkin(StringTool.toInt(Singleton<PlayerEquipMgr>.Instance.CurWpn.WpnId));
			Singleton<SkinManeger>.Instance.ResetData();
			m_Save.curskin = 0;
			m_Save.tryskin = 0;
			m_Save.Save();
			txt.text = string.Empty;
			if (upTxt != null)
			{
				upTxt.text = string.Empty;
			}
			// After removal the button offers Equip again for an owned skin, or Try for one the
			// player does not own.
			if (m_Save.GetSkinHave(StringTool.toInt(data.ID)))
			{
				SetBtnType(BtnType.EquipBtn);
				m_defaultBtn.asButton.title = "装备";
			}
			else
			{
				SetBtnType(BtnType.TryBtn);
				m_defaultBtn.asButton.title = "试穿";
			}
			break;
		}
	}

	/// <summary>
	/// The selected tab index is passed on as the skin type; clicks that do not carry a button are
	/// ignored.
	/// </summary>
	private void OnSwitchLab(EventContext context)
	{
		GButton gButton = ((GObject)context.data).asButton;
		if (!(gButton == null))
		{
			RefreshData(m_lablelist.selectedIndex);
		}
	}

	/// <summary>
	/// Also sets the tab selection, so Init and tab clicks show the same tab; an index outside the
	/// enum changes only the selection and leaves the list as it was.
	/// </summary>
	private void RefreshData(int _type)
	{
		m_lablelist.selectedIndex = _type;
		switch ((SkinType)_type)
		{
		case SkinType.OneHandSword:
			Type = 0;
			ReFreshData();
			break;
		case SkinType.Dagger:
			Type = 1;
			ReFreshData();
			break;
		case SkinType.Bow:
			Type = 2;
			ReFreshData();
			break;
		}
	}

	public override void Reset(object _obj = null)
	{
	}

	/// <summary>
	/// Rebuilds the three lists from every key in skinstate, in dictionary order; rows whose
	/// WpnType is not 1, 3 or 5 are left out.
	/// </summary>
	public void ClassFy()
	{
		OneHandInfo.Clear();
		DaggerInfo.Clear();
		BowInfo.Clear();
		foreach (KeyValuePair<int, SkinSave.Skinstate> item in m_Save.skinstate)
		{
			CSV.Skin.line line = CSV.Skin.getline(item.Key);
			switch ((int)line.WpnType)
			{
			case 1:
				OneHandInfo.Add(line);
				break;
			case 3:
				DaggerInfo.Add(line);
				break;
			case 5:
				BowInfo.Add(line);
				break;
			}
		}
	}

	public void InitData()
	{
		// The loop walks a copy of the keys, so it does not depend on skinstate while
		// CheckSkinState writes states back through SetSkinState.
		List<int> list = new List<int>(m_Save.skinstate.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			CSV.SkinInfo.line line = CSV.SkinInfo.getline(m_Save.GetSkinLevel(list[i]));
			CheckSkinState(CSV.Skin.getline(list[i]), line);
		}
	}

	/// <summary>
	/// Chooses the arrow page from the vertical scroll position: 0 or less gives page 0, exactly 1
	/// or more gives page 1, and anything between, e.g. 0.5, gives page 2.
	/// </summary>
	private void ArrowControl()
	{
		if (m_list.scrollPane.percY <= 0f)
		{
			m_arrowCtrl.SetSelectedIndex(0);
		}
		else if (m_list.scrollPane.percY > 0f && m_list.scrollPane.percY < 1f)
		{
			m_arrowCtrl.SetSelectedIndex(2);
		}
		else
		{
			m_arrowCtrl.SetSelectedIndex(1);
		}
	}

	/// <summary>
	/// Moves a skin's saved state forward from ownership and item counts, each time ReFreshData
	/// runs, before the list is drawn. For example, a skin in SkinPiece that is not owned, with
	/// PieceCount 30 and 30 pieces held, is written as state 2; if it is owned, it is written as 3.
	/// </summary>
	private void CheckSkinState(CSV.Skin.line tem, CSV.SkinInfo.line info)
	{
		switch (m_Save.GetSkinState(StringTool.toInt(tem.ID)))
		{
		case SkinSave.Skinstate.SkinPiece:
			if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 3);
			}
			else if (GameUtils.ItemMgr.GetItemCount(StringTool.toInt(tem.PieceType)) >= (int)tem.PieceCount)
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 2);
			}
			break;
		case SkinSave.Skinstate.SkinBuy:
			if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
			{
				if (GameUtils.ItemMgr.GetItemCount((int)info.ItemId) >= (int)info.IntensifyCount)
				{
					m_Save.SetSkinState(StringTool.toInt(tem.ID), 1);
				}
				else
				{
					m_Save.SetSkinState(StringTool.toInt(tem.ID), 1);
				}
			}
			break;
		case SkinSave.Skinstate.Synthesized:
			if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
			{
				if (GameUtils.ItemMgr.GetItemCount((int)info.ItemId) >= (int)info.IntensifyCount)
				{
					m_Save.SetSkinState(StringTool.toInt(tem.ID), 4);
				}
				else
				{
					m_Save.SetSkinState(StringTool.toInt(tem.ID), 3);
				}
			}
			break;
		case SkinSave.Skinstate.StonePiece:
			// Stone and enhance states compare the count of the level row's ItemId with its
			// IntensifyCount, e.g. 5 held against 5 needed gives state 4.
			if (GameUtils.ItemMgr.GetItemCount((int)info.ItemId) >= (int)info.IntensifyCount)
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 4);
			}
			break;
		case SkinSave.Skinstate.Intensify:
			if (GameUtils.ItemMgr.GetItemCount((int)info.ItemId) >= (int)info.IntensifyCount)
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 4);
			}
			else
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 3);
			}
			break;
		case SkinSave.Skinstate.RmbBuy:
			if (m_Save.GetSkinHave(StringTool.toInt(tem.ID)))
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 5);
			}
			else
			{
				m_Save.SetSkinState(StringTool.toInt(tem.ID), 5);
			}
			break;
		}
	}

	private void SetBtnType(BtnType _tye)
	{
		m_btnTyp = _tye;
	}

	/// <summary>
	/// Applies a paid enhance once the platform confirms the stored charge point. It unregisters
	/// itself on every call, success or not, so each payment attempt registers a fresh listener.
	/// </summary>
	private void PayComplete(int _id, bool _status)
	{
		if (_id == m_payid && _status)
		{
			Timer.Instance.Add(0.1f, 0, delegate
			{
				ReFreshData();
			});
			m_Save.SetSkinLevel(StringTool.toInt(data.ID));
			GameUtils.ShowTips("强化成功");
			Singleton<SkinManeger>.Instance.SetSkinData(StringTool.toInt(data.ID));
		}
		vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", PayComplete);
	}

	/// <summary>
	/// Completes a real-money purchase for the row in data, with the same deferred refresh and
	/// first-purchase guide unlock as the diamond purchase. It also unregisters itself whatever the
	/// result.
	/// </summary>
	private void PayCompleteBuy(int _id, bool _status)
	{
		if (_id == m_payid && _status)
		{
			m_Save.SetSkinHave(StringTool.toInt(data.ID), have: true);
			Timer.Instance.Add(0.1f, 0, delegate
			{
				ReFreshData();
			});
			if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
			{
				Timer.Instance.Add(1.5f, 0, delegate
				{
					vp_GlobalEvent.Send("PlayTowerGuide");
					GameUtils.UiMgr.CloseUI<PlayerUI>(10f);
				});
			}
			GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
			GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
			GameUtils.ShowTips("购买成功");
			GameUtils.UiMgr.GetUI<PlayerUI>().SkinEffPlay(data.bigicon);
		}
		vp_GlobalEvent<int, bool>.Unregister("OnPayComplete", PayCompleteBuy);
	}
}

/*
 * Drives a crafting panel where the player picks a material from bag category 1, sees what it
 * combines into, and pays energy, diamonds or an ad/diamond bonus to attempt the combine. Refresh
 * rebuilds the material grid and clears the preview. A click goes through RefreshInfo to
 * RefreshComList, which fills the preview, rate, prices and button states from the chosen
 * CompoundItem row. OnCompound uses the cached costs in m_energyCost and m_diamondCost and the
 * rate in m_sucRate: it either rolls the rate (energy) or forces success (diamonds). Success plays
 * the DoFill animation before FillFinish consumes materials and grants one result item, and both
 * outcomes end in Refresh.
 */
using System;
using System.Collections.Generic;
using CSV;
using CodeStage.AntiCheat.ObscuredTypes;
using FairyGUI;
using UniRx;
using UnityEngine;


/// <summary>
/// 合成面板
/// </summary>
public class CompoundPanel : UISubPanel
{

	/// <summary>
	/// Values follow the child order of m_btnList (child 0 is Energy, 1 is Diamond, 2 is Adv),
	/// because RegisterAllMessages casts the child index directly.
	/// </summary>
	private enum BtnType
	{
		Energy,
		Diamond,
		Adv,
	}

	/// <summary>
	/// 显示控制器 0 ：空 1：有
	/// </summary>
	private Controller m_show;
	private GList m_list;
	private GList m_comList;
	private GList m_priceList;
	private GList m_btnList;
	private GLabel m_comItem;
	private GObject m_rate;
	private GObject m_befMat;
	private GObject m_aftMat;
	/// <summary>
	/// 填充效果数组
	/// </summary>
	private GImage[] m_fills = new GImage[7];

	/// <summary>
	/// 成功率
	/// </summary>
	private float m_sucRate;
	/// <summary>
	/// 魂消耗
	/// </summary>
	private int m_energyCost;

	/// <summary>
	/// 钻石消耗
	/// </summary>
	private int m_diamondCost;
	/// <summary>
	/// 当前从背包获取的材料的数量
	/// </summary>
	private List<ItemEntity> m_items;
	/// <summary>
	/// 当前的合成按钮数据
	/// </summary>
	private CompoundItem.line m_data;
	//本次合成的物品数据
	private Items.line m_comItemData;
	/// <summary>
	/// Holds the per-frame fill animation subscription; DoFill replaces it on each run and it is
	/// disposed from inside the last animation phase.
	/// </summary>
	private CompositeDisposable m_dispose;
	/// <summary>
	/// 广告开关
	/// </summary>
	private GLabel AdSwitch;
	/// <summary>
	/// 广告位ID
	/// </summary>
	private int m_adId = 7;

	public override void ConstructFromXML (FairyGUI.Utils.XML cxml)
	{
		base.ConstructFromXML (cxml);
		m_show = GetController ("show");
		m_list = GetChild ("list").asList;
		m_comList = GetChild ("comList").asList;
		m_priceList = GetChild ("priceList").asList;
		m_btnList = GetChild ("btnList").asList;
		m_comItem = GetChild ("comItem").asLabel;
		m_rate = GetChild ("rate");
		m_befMat = GetChild ("beforeMat");
		m_aftMat = GetChild ("afterMat");

		// Binds fill1 through fill7 to indexes 0 to 6; DoFill animates them in groups of 4, 2 and
		// 1.
		for (int _ = 1; _ <= 7; _++) {
			m_fills [_ - 1] = GetChild (string.Format ("fill{0}", _)).asImage;
		}
	}

	public override void RegisterAllMessages ()
	{
		for (int _ = 0; _ < m_btnList.numChildren; _++) {
				// Copies the loop variable so each click handler keeps its own index instead of
				// the value the loop ends with.
				int index = _;
				m_btnList.GetChildAt (index).onClick.Add ( () =>
				{
				OnCompound( (BtnType)index);
			});
		}
	}
	public override void UnregisterAllMessages ()
	{
		// Clears the item click handler that Refresh installs with Set.
		m_list.onClickItem.Clear();
		for (int _ = 0; _ < m_btnList.numChildren; _++) {
				int i = _;
				m_btnList.GetChildAt (i).onClick.Clear ();
		}
	}
	/// <summary>
	/// 广告播放完毕
	/// </summary>
	/// <param name="reward"></param>
	void OnAdComplete(string reward)
	{
		// Any non-empty reward string counts as a finished ad and adds 10 percentage points to the
		// current rate, capped at 100% by RefreshRate.
		if (reward != string.Empty) {
			RefreshRate (0, 0.1f);
		}
		// Ad handlers are registered per request in OnCompound, so each one removes itself once it
		// has fired.
		vp_GlobalEvent<string>.Unregister("OnVideoAdComplete", OnAdComplete);
	}

	/// <summary>
	/// 广告开始播放时，扣除掉广告观看的时间
	/// </summary>
	void OnAdPlay()
	{
		//广告播放的时候，开始的时间设置为播放广告的时间
		GameUtils.Times(0);
		vp_GlobalEvent.Unregister("OnVideoAdPlay", OnAdPlay);
	}

	/// <summary>
	/// 广告关闭时候继续正常计时
	/// </summary>
	void OnAdClose(string msg)
	{
		if (msg == "loading") {
			GameUtils.ShowTips ("广告正在加载，请稍后点击");
			
		}
		GameUtils.Times(1);
		vp_GlobalEvent<string>.Unregister ("OnVideoAdComplete", OnAdComplete);
		vp_GlobalEvent<string>.Unregister ("OnVideoAdClose", OnAdClose);
	}

	public override void Init<T>(T _parent)
	{
		// Passes null to the base rather than _parent.
		base.Init<UIBase> (null);
		Refresh ();

		// Restores input that OnCompound disables while a combine attempt is in progress.
		m_btnList.touchable = true;
		m_list.touchable = true;
	}

	public override void Reset (object _obj = null)
	{
		Refresh ();
	}

	public override void Refresh ()
	{
		m_items = new List<ItemEntity>();
		List<ItemEntity> items = new List<ItemEntity> ();
		Dictionary<int, List<ItemEntity>> itemsea = GameUtils.ItemMgr.CategoryBag;

		// Only bag category 1 is read, and stacks with a Count of zero are skipped, so m_items
		// indexes match the grid cells from 0.
		if(itemsea.TryGetValue(1, out items))
		{
			for (int i = 0; i < items.Count; i++)
			{
			if(items[i].Count>0) m_items.Add(items[i]);
			}
		}
		for (int _ = 0; _ < m_fills.Length; _++) {
			m_fills [_].fillAmount = 0;
		}

		m_list.itemRenderer = RenderItemList;
		// Shows at least 20 cells: with 12 materials, cells 12 to 19 render blank, and with 25
		// materials the grid has 25 cells.
		if (m_items.Count <= 20) {
			
			m_list.numItems = 20;
		} else {
			
			m_list.numItems = m_items.Count;
		}
		m_list.onClickItem.Set (__clickItem);
		RefreshComList();
	}

	void __clickItem (EventContext context)
	{
		// Blank cells past m_items and the three listed material ids are ignored, so they never
		// open a preview.
		if (m_list.selectedIndex >= m_items.Count
			|| m_items[m_list.selectedIndex].id == 61104 
			|| m_items[m_list.selectedIndex].id == 61204 
			|| m_items[m_list.selectedIndex].id == 61304) {
			
			return;
		}
		GButton _btn = ((GObject)context.data).asButton;
		if (_btn == null)
			return;
		if (m_list.selectedIndex >= m_items.Count)
			return;
		
		// A combine needs at least 4 of the material in m_Count; with fewer, the player is offered
		// the shop's Gift tab (closing WeaponUI) instead of a preview.
		if(m_items[m_list.selectedIndex].m_Count<4)
		{
			GameUtils.ShowConfirmBox(string.Format("材料不足，是否前往商城购买？"),(succ) =>
			                         {
				if(succ)
				{
					GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, (int)ShopPreSelected.Gift);
					GameUtils.UiMgr.CloseUI<WeaponUI>(0);
				}
			},"确定","取消");
			return;
		}
		
		RefreshInfo (m_items[m_list.selectedIndex].id);
	}

	void RenderItemList(int index, GObject obj)
	{
		GButton _btn = obj.asButton;
		GLoader _loader = _btn.GetChild ("iconQua").asLoader;
		_btn.selected = false;
		// Cells past the last material are cleared so that reused cells from a longer list show
		// nothing.
		if (index < m_items.Count) {
			_btn.icon = IconManager.GetUrlByFairyAtals (m_items[index].Data.atlas, m_items[index].Data.icon);
			_loader.url = IconManager.GetQualityFrame ((int)m_items[index].Data.level);
			_btn.title = ObscuredTool.toString(m_items[index].Count);
		} else {
			_btn.icon = string.Empty;
			_loader.url = string.Empty;
			_btn.title = string.Empty;
		}

	}

	/// <summary>
	/// 刷新当前页面数据
	/// </summary>
	/// <param name="_id">材料的ID</param>
	void RefreshInfo(int _id)
	{
		// The clicked material id is the key into CompoundItem; the row's id, num, comId, rate,
		// energy and diamond drive the whole preview and the combine cost.
		m_data = CompoundItem.getline (_id);
		RefreshComList (m_data);
	}

	/// <summary>
	/// 刷新可合成的数据
	/// </summary>
	/// <param name="_data">材料的数据</param>
	void RefreshComList(CompoundItem.line _data = null)
	{
		// With no row the panel shows its empty state, blanks every slot and zeroes the rate,
		// prices and buttons.
		if (_data == null) {
			m_show.SetSelectedIndex (0);
			for (int _ = 0; _ < m_comList.numChildren; _++) {
				GLabel _list = m_comList.GetChildAt (_).asLabel;
				_list.icon = string.Empty;
				_list.GetChild ("iconQua").asLoader.url = string.Empty;
			}
			m_comItem.icon = string.Empty;
			m_comItem.GetChild ("iconQua").asLoader.url = string.Empty;
			RefreshRate ();
			RefreshPriceList ();
			RefreshBtnList ();
			m_befMat.text = string.Empty;
			m_aftMat.text = string.Empty;
			return;
		}
		m_show.SetSelectedIndex (1);
		ObscuredInt _num = _data.num;

		Items.line _item = Items.getline((int)_data.id);
		m_comItemData = Items.getline ((int)_data.comId);
		
		for (int _ = 0; _ < m_comList.numChildren; _++) {
			GLabel _list = m_comList.GetChildAt (_).asLabel;
			// Only the first num slots show the source material; with num 4 and five slots, slots
			// 0 to 3 get the icon and slot 4 is blanked.
			if (_ < _num) {
				_list.icon = IconManager.GetUrlByFairyAtals (_item.atlas, _item.icon);
				_list.GetChild ("iconQua").asLoader.url = IconManager.GetQualityFrame ((int)_item.level);
			} else {
				_list.icon = string.Empty;
				_list.GetChild ("iconQua").asLoader.url = string.Empty;
			}
		}
		m_comItem.icon = IconManager.GetUrlByFairyAtals (m_comItemData.atlas, m_comItemData.icon);
		m_comItem.GetChild ("iconQua").asLoader.url = IconManager.GetQualityFrame ((int)m_comItemData.level);
		// RefreshPriceList must run before RefreshBtnList, because the button checks compare
		// currency against the costs it caches.
		RefreshRate (_data.rate);
		RefreshPriceList (_data);
		RefreshBtnList (_data);
		m_befMat.text = GameUtils.uiToQuaColor (_item.name, (int)_item.level);
		m_aftMat.text = GameUtils.uiToQuaColor (m_comItemData.name, (int)m_comItemData.level);
	}

	/// <summary>
	/// 刷新当前的成功率
	/// </summary>
	/// <param name="_rate">Rate.</param>
	/// <param name="_add">Add.</param>
	void RefreshRate(float _rate = 0, float _add = 0)
	{
		if (_rate <= 0 && _add <= 0) {
			m_rate.text = "0%";
		}
		// A positive _add raises the stored rate cumulatively and caps it at 1; otherwise the rate
		// is replaced by _rate. With 0.5 stored, two ad bonuses give 0.7, shown as "70%" by the P0
		// format.
		if (_add > 0) {
			m_sucRate += _add;
			if (m_sucRate >= 1) {
				m_sucRate = 1;
			}
		} else {
			m_sucRate = _rate;
		}
		m_rate.text = string.Format ("{0:P0}", m_sucRate);
	}

	/// <summary>
	/// 刷新消耗数据
	/// </summary>
	/// <param name="_data">Data.</param>
	void RefreshPriceList(CompoundItem.line _data = null)
	{
		GLabel _energy = m_priceList.GetChildAt (0).asLabel;
		GLabel _diamond = m_priceList.GetChildAt (1).asLabel;
		// The third price label belongs to the Adv button; it is only written when ads are
		// disabled, where it shows the diamond price of the bonus.
		AdSwitch = m_priceList.GetChildAt(2).asLabel;
		//如果不给广告
		if(!CustomVars.Instance.ISAD_CONFIG.IsAd)
		{
		AdSwitch.icon = IconManager.GetCurrencyIcon(AssetType.DIAMOND);
		if (_data == null) {
						AdSwitch.title = "0";
				} else {
			// Integer division: a diamond cost of 100 with a Compoundprice of 10 shows "10", the
			// same amount OnCompound charges for the bonus.
			AdSwitch.title = string.Format ("{0}", (int)_data.diamond / CustomVars.Instance.ISAD_CONFIG.Compoundprice);
		}
		}

		if (_data == null) {
			_energy.title = "0";
			_diamond.title = "0";
		} else {
			// These cached costs are what OnCompound deducts and what RefreshBtnList compares
			// against.
			m_energyCost = (int)_data.energy;
			m_diamondCost = (int)_data.diamond;
			_energy.title = StringTool.toString (m_energyCost);
			_diamond.title = StringTool.toString (m_diamondCost);
		}
	}

	/// <summary>
	/// 刷新可用按钮
	/// </summary>
	/// <param name="_data">Data.</param>
	void RefreshBtnList(CompoundItem.line _data = null)
	{
		if (_data == null) {
			for (int _ = 0; _ < m_btnList.numChildren; _++) {
				m_btnList.GetChildAt (_).asButton.enabled = false;
			}
		} else {
			// Energy and diamond buttons are enabled only when the player can afford them; the Adv
			// button is always enabled once a recipe is selected.
			m_btnList.GetChildAt (0).asButton.enabled = GameUtils.GetCurrency (AssetType.ENEGY) >= m_energyCost;
			m_btnList.GetChildAt (1).asButton.enabled = GameUtils.GetCurrency (AssetType.DIAMOND) >= m_diamondCost;
			m_btnList.GetChildAt (2).asButton.enabled = true;
		}

	}

	void OnCompound(BtnType _type)
	{
		debug.log (_type);
		switch (_type) {
		case BtnType.Energy:
			if (GameUtils.GetCurrency (AssetType.ENEGY) >=m_energyCost) {
				// Input stays locked until RateAnalyze or FillFinish unlocks it, so no other
				// material or button can change m_data during the attempt.
				m_btnList.touchable = false;
				m_list.touchable = false;
				// The energy is spent before the roll, so it is lost whether the attempt succeeds
				// or fails.
				GameUtils.SetCurrency (AssetType.ENEGY, -m_energyCost);
				RateAnalyze ();
			}
			else
			{
				GameUtils.ShowConfirmBox(string.Format ("魂不足，是否前往商城购买"),(succ) =>
				                         {
					if(succ)
					{
						GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, (int)ShopPreSelected.ArmorEnergy);		
						GameUtils.UiMgr.CloseUI<WeaponUI>(0);
					}
				},"确定","取消");
			}
			break;
		case BtnType.Diamond:

			if (GameUtils.GetCurrency (AssetType.DIAMOND) >= m_diamondCost) {
				m_btnList.touchable = false;
				m_list.touchable = false;
				GameUtils.SetCurrency (AssetType.DIAMOND, -m_diamondCost);
				// Paying diamonds sets the rate to 1 and skips the roll, going straight to the
				// success animation.
				RefreshRate (1);
				DoFill ();
			} else {
				GameUtils.ShowConfirmBox(string.Format ("钻石不足，是否前往商城购买"),(succ) =>
				                         {
					if(succ)
					{
						GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, (int)ShopPreSelected.Energy);	
						GameUtils.UiMgr.CloseUI<WeaponUI>(0);
					}
				},"确定","取消");
			}
			break;
		//看广告送10%
		case BtnType.Adv:
			//看广告增加10%成功率
			if (CustomVars.Instance.ISAD_CONFIG.IsAd) {
				// Handlers are registered for this one request; OnAdPlay, OnAdComplete and
				// OnAdClose unregister them again.
				vp_GlobalEvent.Register ("OnVideoAdPlay", OnAdPlay);
				vp_GlobalEvent<string>.Register ("OnVideoAdComplete", OnAdComplete);
				vp_GlobalEvent<string>.Register ("OnVideoAdClose", OnAdClose);
				GameManager.Instance.platformGateway.ShowVideoAd (m_adId);
			}
			else
			{
					// Without ads the bonus costs m_diamondCost divided by Compoundprice diamonds;
					// the balance is checked again after confirming, and a shortfall opens the
					// shop instead.
					GameUtils.ShowConfirmBox(string.Format ("是否消耗{0}个{1}提高成功率", m_diamondCost/CustomVars.Instance.ISAD_CONFIG.Compoundprice,
					                                        IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND)),(succ) =>
					                         {
						if(succ)
						{
							int number = GameUtils.GetCurrency(AssetType.DIAMOND);
							if(number >= m_diamondCost/CustomVars.Instance.ISAD_CONFIG.Compoundprice)
							{
								GameUtils.SetCurrency(AssetType.DIAMOND,-m_diamondCost/CustomVars.Instance.ISAD_CONFIG.Compoundprice);
							RefreshRate (0, 0.1f);
							}
							else
							{
								GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, (int)ShopPreSelected.Energy);	
								GameUtils.UiMgr.CloseUI<WeaponUI>(0);
							}
						}
					},"确定","取消");
			}
			break;
		}
	}

	/// <summary>
	/// 成功率分析
	/// </summary>
	void RateAnalyze()
	{
		debug.log ("当前成功率: " + m_sucRate);
		// The roll uses whatever m_sucRate holds, including any bonuses added since the recipe was
		// selected.
		bool _suc = GameUtils.InRand (m_sucRate);
		if (_suc) {
			DoFill ();
		} else {
			m_btnList.touchable = true;
			m_list.touchable = true;
			GameUtils.ShowTips ("合成失败!");
			// A failed attempt still consumes num of the source material, then rebuilds the panel,
			// clearing the selection and the rate.
			GameUtils.ItemMgr.AddItemCount ((int)m_data.id, -(int)m_data.num);
			Refresh ();
		}
	}

	/// <summary>
	/// 执行填充动画
	/// </summary>
	void DoFill()
	{
		// Three phases run in order on each frame: fills 0 to 3 at double speed (about 0.5 s),
		// fills 4 and 5 at normal speed (about 1 s), then fill 6 at double speed (about 0.5 s).
		// The checks are sequential ifs, so each phase starts in the same frame the previous one
		// ends, with t reset to 0.
		bool first = true, second = false, third = false;
		float t = 0;
		for (int _ = 0; _ < m_fills.Length; _++) {
			m_fills [_].fillAmount = 0;
		}
		m_dispose = new CompositeDisposable ();
		Observable.EveryUpdate ().Subscribe (_ =>
		{
			if(first)
			{
				for (int i = 0; i < 4; i++) {
					m_fills[i].fillAmount = Mathf.Lerp(0, 1, t);
				}
				t += Time.deltaTime * 2;
				if (t > 1)
				{
					for (int i = 0; i < 4; i++) {
						m_fills[i].fillAmount = 1;
					}
					t = 0;
					first = false;
					second = true;
				}
			}
			if (second)
			{
				for (int i = 4; i < 6; i++) {
					m_fills[i].fillAmount = Mathf.Lerp(0, 1, t);
				}
				t += Time.deltaTime;
				if (t > 1)
				{
					for (int i = 4; i < 6; i++) {
						m_fills[i].fillAmount = 1;
					}
					t = 0;
					second = false;
					third = true;
				}
			}
			if (third)
			{
				m_fills[6].fillAmount = Mathf.Lerp(0, 1, t);
				t += Time.deltaTime * 2;
				if (t > 1)
				{
					m_fills[6].fillAmount = 1;
					t = 0;
					third = false;
					// Disposing here stops the per-frame callback before FillFinish runs, so the
					// completion steps happen only once.
					m_dispose.Dispose();
					FillFinish();
				}
			}
		}).AddTo(m_dispose);
	}

	void FillFinish()
	{
		m_btnList.touchable = true;
		m_list.touchable = true;
		// Materials are consumed only now, after the animation, and exactly one result item is
		// granted.
		GameUtils.ItemMgr.AddItemCount ((int)m_data.id, -(int)m_data.num);
		GameUtils.ShowRewardPanel (new List<ItemInfo> (){ new ItemInfo((int)m_comItemData.id, 1)});
		// Refresh rebuilds the grid with the new counts and zeroes the fills.
		Refresh ();
	}
}

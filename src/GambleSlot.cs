/*
 * Renders one gamble slot from its GambleData and, when clicked, opens EquipPanel with that data
 * unless the bag is full.
 */
using FairyGUI;

public class GambleSlot : UISubPanel
{
	private Controller m_showCtrl;
	private GLoader m_icon;
	private GObject m_costTxt;

	private GambleData m_data;

	public override void ConstructFromXML (FairyGUI.Utils.XML cxml)
	{
		base.ConstructFromXML (cxml);
		m_showCtrl = GetController("show");
		m_icon = GetChild("icon").asLoader;
		m_costTxt = GetChild("cost");
	}

	public override void RegisterAllMessages ()
	{
		base.RegisterAllMessages ();
		onClick.Add(DoClickAct);
	}

	public override void UnregisterAllMessages ()
	{
		base.UnregisterAllMessages ();
		this.onClick.Clear();
	}


	public void SetData(GambleData _data)
	{
		m_data = _data;
		// Slot 8 reuses the icon of slot 7; every other slot uses its own number.
		string slotIcon = string.Format("a{0}", m_data.Slot == 8 ? m_data.Slot - 1 : m_data.Slot);
		m_icon.url = IconManager.GetUrlByFairyAtals("EquipGambleUI", slotIcon);

		// Free slots show controller state 0 and leave the cost text untouched; others switch to
		// state 1 and show the price from the data.
		if(m_data.IsFree)
		{
			m_showCtrl.SetSelectedIndex(0);
		}
		else
		{
			m_showCtrl.SetSelectedIndex(1);
			m_costTxt.text = StringTool.toString(m_data.Cost);
		}
	}

	public void DoClickAct()
	{
		if(Singleton<BagMgr>.Instance.IsBagFull())
		{
			GameUtils.ShowTips("亲啊！背包已满！装备放不进去了");
			return;
		}

		GameUtils.UiMgr.LoadUI<EquipPanel>((EquipPanel ui) => ui.Show(m_data));
	}
}

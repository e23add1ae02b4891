/*
 * Drives one row of a sprite panel that holds up to three sprite slots. ConstructFromXML binds the
 * widgets and controllers, RegisterAllMessages wires their clicks, and SetData stores the three
 * sprite numbers, picks a layout and fills each slot. An owned sprite shows its level, stars and a
 * piece bar. A sprite not yet owned shows a grey icon and may show a compose button. Clicking a
 * slot selects it in the parent panel and steps a star-up controller, and composing needs two
 * clicks on the same slot, tracked through the panel's curNeedComposeSpriteNum.
 */
using System.Runtime.CompilerServices;
using CSV;
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;


public class SpriteItem : UISubPanel
{
	private SpritePanel m_ui;

	private GObject compose1;

	private GObject composeBtn1;

	private GObject LevelText1;

	private GObject item1Click;

	private GObject compose2;

	private GObject composeBtn2;

	private GObject LevelText2;

	private GObject item2Click;

	private GObject compose3;

	private GObject composeBtn3;

	private GObject LevelText3;

	private GObject item3Click;

	private GObject TipsBtnClick;

	private GObject TipsFrame;

	private Controller State1Controller;

	private Controller State2Controller;

	private Controller State3Controller;

	private Controller Star1Controller;

	private Controller Star2Controller;

	private Controller Star3Controller;

	private Controller DisplayState;

	private Controller ClickState;

	private Controller StarUp1;

	private Controller StarUp2;

	private Controller StarUp3;

	private GProgressBar PiecePb1;

	private GProgressBar PiecePb2;

	private GProgressBar PiecePb3;

	private GLoader icon1;

	private GLoader icon2;

	private GLoader icon3;

	/// <summary>
	/// Shared record: each SetSpriteNData call reassigns its SpriteNum, so it only reflects the
	/// slot filled last.
	/// </summary>
	private SpriteData spriteData = new SpriteData();

	/// <summary>
	/// Table row of the slot filled last, which after SetData is the highest-numbered slot with a
	/// non-zero sprite.
	/// </summary>
	private SpriteInfo.line itemData;

	public int Sprite1Num;

	public int Sprite2Num;

	public int Sprite3Num;

	/// <summary>
	/// Pieces needed for the next star in each slot, copied from LevelUpCount when the slot is
	/// filled. The star-up and compose handlers subtract them.
	/// </summary>
	private int Sprite1StarCount;

	private int Sprite2StarCount;

	private int Sprite3StarCount;

	/// <summary>
	/// The lookups run after the base build so the children exist. RegisterAllMessages and SetData
	/// use these fields, so this must run before them.
	/// </summary>
	public override void ConstructFromXML(XML cxml)
	{
		base.ConstructFromXML(cxml);
		compose1 = GetChild("compose1");
		composeBtn1 = GetChild("composeBtn1");
		LevelText1 = GetChild("LevelText1");
		item1Click = GetChild("item1Click");
		icon1 = GetChild("icon1").asLoader;
		compose2 = GetChild("compose2");
		composeBtn2 = GetChild("composeBtn2");
		LevelText2 = GetChild("LevelText2");
		item2Click = GetChild("item2Click");
		icon2 = GetChild("icon2").asLoader;
		compose3 = GetChild("compose3");
		composeBtn3 = GetChild("composeBtn3");
		LevelText3 = GetChild("LevelText3");
		item3Click = GetChild("item3Click");
		icon3 = GetChild("icon3").asLoader;
		TipsBtnClick = GetChild("QuestionBtn");
		TipsFrame = GetChild("Tips");
		State1Controller = GetController("state1");
		State2Controller = GetController("state2");
		State3Controller = GetController("state3");
		Star1Controller = GetController("star1");
		Star2Controller = GetController("star2");
		Star3Controller = GetController("star3");
		DisplayState = GetController("c1");
		ClickState = GetController("f1");
		StarUp1 = GetController("com1");
		StarUp2 = GetController("com2");
		StarUp3 = GetController("com3");
		PiecePb1 = GetChild("PiecePb1").asProgress;
		PiecePb2 = GetChild("PiecePb2").asProgress;
		PiecePb3 = GetChild("PiecePb3").asProgress;
	}

	public override void RegisterAllMessages()
	{
		item1Click.onClick.Add(OnClickItem1);
		item2Click.onClick.Add(OnClickItem2);
		item3Click.onClick.Add(OnClickItem3);
		composeBtn1.onClick.Add(OnClickCompose1);
		composeBtn2.onClick.Add(OnClickCompose2);
		composeBtn3.onClick.Add(OnClickCompose3);
		TipsBtnClick.onClick.Add(TipBtn);
	}

	/// <summary>
	/// Clear removes every handler on each widget, including any added outside this class.
	/// </summary>
	public override void UnregisterAllMessages()
	{
		item1Click.onClick.Clear();
		item2Click.onClick.Clear();
		item3Click.onClick.Clear();
		composeBtn1.onClick.Clear();
		composeBtn2.onClick.Clear();
		composeBtn3.onClick.Clear();
		TipsBtnClick.onClick.Clear();
	}

	private void TipBtn()
	{
		if (TipsFrame.visible)
		{
			TipsFrame.visible = false;
		}
		else
		{
			TipsFrame.visible = true;
		}
	}

	/// <summary>
	/// count picks the layout page: 0 gives index 3, 1 gives 0, 2 gives 1 and 3 gives 2, while any
	/// other value keeps the current page. Counts 1–3 also add UnSelect to the panel's event, one
	/// more subscription on each such call.
	/// </summary>
	public void SetData(SpritePanel ui, int count, int sprite1Num, int sprite2Num, int sprite3Num)
	{
		m_ui = ui;
		Sprite1Num = sprite1Num;
		Sprite2Num = sprite2Num;
		Sprite3Num = sprite3Num;
		switch (count)
		{
		case 0:
			DisplayState.SetSelectedIndex(3);
			break;
		case 1:
			DisplayState.SetSelectedIndex(0);
			m_ui.UnSelect += UnSelect;
			break;
		case 2:
			DisplayState.SetSelectedIndex(1);
			m_ui.UnSelect += UnSelect;
			break;
		case 3:
			DisplayState.SetSelectedIndex(2);
			m_ui.UnSelect += UnSelect;
			break;
		}
		SetSprite1Data();
		SetSprite2Data();
		SetSprite3Data();
	}

	public void SetSprite1Data()
	{
		// A sprite number of 0 marks an empty slot and leaves its widgets untouched.
		if (Sprite1Num != 0)
		{
			spriteData.SpriteNum = Sprite1Num;
			itemData = SpriteInfo.getline(spriteData.SpriteID.ToString());
			icon1.url = IconManager.GetUrlByFairyAtals(itemData.atlas, itemData.icon);
			icon1.position = new Vector3(19f, -14f, 0f);
			Sprite1StarCount = (int)itemData.LevelUpCount;
			compose1.visible = false;
			if (Singleton<SaveManager>.Instance.IsHaveSprite(Sprite1Num))
			{
				// The bar and the star-up test add the held amount of item 70706310 to the pieces,
				// reading -1 as none. For example, 3 pieces and 2 held against LevelUpCount 5 give
				// 5, which allows star-up unless Stage is already 5.
				int itemCount = GameUtils.ItemMgr.GetItemCount(70706310);
				PiecePb1.max = (int)itemData.LevelUpCount;
				PiecePb1.value = spriteData.Piece + ((itemCount == -1) ? 0 : itemCount);
				State1Controller.SetSelectedIndex(0);
				LevelText1.text = spriteData.Level.ToString();
				Star1Controller.SetSelectedIndex(spriteData.Stage);
				int num = spriteData.Piece + ((itemCount == -1) ? 0 : itemCount);
				if (num >= (int)itemData.LevelUpCount && spriteData.Stage < 5)
				{
					// Index 1 marks star-up as available. OnClickItem1 moves it to 2 and then
					// carries out the star-up.
					StarUp1.SetSelectedIndex(1);
				}
				else
				{
					StarUp1.SetSelectedIndex(0);
				}
				icon1.grayed = false;
			}
			else
			{
				// A sprite not yet owned is offered compose once its pieces reach LevelUpCount,
				// except sprite number 10, whose bar is also shown empty.
				if (spriteData.Piece >= (int)itemData.LevelUpCount && Sprite1Num != 10)
				{
					compose1.visible = true;
				}
				else
				{
					compose1.visible = fairyBatching;
				}
				icon1.grayed = true;
				if (Sprite1Num == 10)
				{
					PiecePb1.max = (int)itemData.LevelUpCount;
					PiecePb1.value = 0.0;
				}
				else
				{
					PiecePb1.max = (int)itemData.LevelUpCount;
					PiecePb1.value = spriteData.Piece;
				}
				State1Controller.SetSelectedIndex(1);
			}
		}
	}

	public void SetSprite2Data()
	{
		if (Sprite2Num != 0)
		{
			spriteData.SpriteNum = Sprite2Num;
			itemData = SpriteInfo.getline(spriteData.SpriteID.ToString());
			icon2.url = IconManager.GetUrlByFairyAtals(itemData.atlas, itemData.icon);
			icon2.position = new Vector3(139f, -17f, 0f);
			Sprite2StarCount = (int)itemData.LevelUpCount;
			compose2.visible = false;
			if (Singleton<SaveManager>.Instance.IsHaveSprite(Sprite2Num))
			{
				int itemCount = GameUtils.ItemMgr.GetItemCount(70706310);
				PiecePb2.max = (int)itemData.LevelUpCount;
				PiecePb2.value = spriteData.Piece + ((itemCount == -1) ? 0 : itemCount);
				State2Controller.SetSelectedIndex(0);
				LevelText2.text = spriteData.Level.ToString();
				Star2Controller.SetSelectedIndex(spriteData.Stage);
				int num = spriteData.Piece + ((itemCount == -1) ? 0 : itemCount);
				if (num >= (int)itemData.LevelUpCount && spriteData.Stage < 5)
				{
					StarUp2.SetSelectedIndex(1);
				}
				else
				{
					StarUp2.SetSelectedIndex(0);
				}
				icon2.grayed = false;
			}
			else
			{
				if (spriteData.Piece >= (int)itemData.LevelUpCount && Sprite2Num != 10)
				{
					compose2.visible = true;
				}
				else
				{
					compose2.visible = fairyBatching;
				}
				if (Sprite2Num == 10)
				{
					PiecePb2.max = (int)itemData.LevelUpCount;
					PiecePb2.value = 0.0;
				}
				else
				{
					PiecePb2.max = (int)itemData.LevelUpCount;
					PiecePb2.value = spriteData.Piece;
				}
				icon2.grayed = true;
				State2Controller.SetSelectedIndex(1);
			}
		}
	}

	public void SetSprite3Data()
	{
		if (Sprite3Num != 0)
		{
			spriteData.SpriteNum = Sprite3Num;
			itemData = SpriteInfo.getline(spriteData.SpriteID.ToString());
			icon3.url = IconManager.GetUrlByFairyAtals(itemData.atlas, itemData.icon);
			// The bar is first set from pieces alone; the owned branch below then replaces it with
			// the total that includes the held item.
			icon3.position = new Vector3(257f, -15f, 0f);
			PiecePb3.max = (int)itemData.LevelUpCount;
			PiecePb3.value = spriteData.Piece;
			Sprite3StarCount = (int)itemData.LevelUpCount;
			compose3.visible = false;
			if (Singleton<SaveManager>.Instance.IsHaveSprite(Sprite3Num))
			{
				int itemCount = GameUtils.ItemMgr.GetItemCount(70706310);
				PiecePb3.max = (int)itemData.LevelUpCount;
				PiecePb3.value = spriteData.Piece + ((itemCount == -1) ? 0 : itemCount);
				State3Controller.SetSelectedIndex(0);
				LevelText3.text = spriteData.Level.ToString();
				Star3Controller.SetSelectedIndex(spriteData.Stage);
				int num = spriteData.Piece + ((itemCount == -1) ? 0 : itemCount);
				if (num >= (int)itemData.LevelUpCount && spriteData.Stage < 5)
				{
					StarUp3.SetSelectedIndex(1);
				}
				else
				{
					StarUp3.SetSelectedIndex(0);
				}
				icon3.grayed = false;
			}
			else
			{
				if (spriteData.Piece >= (int)itemData.LevelUpCount && Sprite3Num != 10)
				{
					compose3.visible = true;
				}
				else
				{
					compose3.visible = fairyBatching;
				}
				icon3.grayed = true;
				if (Sprite3Num == 10)
				{
					PiecePb3.max = (int)itemData.LevelUpCount;
					PiecePb3.value = 0.0;
				}
				else
				{
					PiecePb3.max = (int)itemData.LevelUpCount;
					PiecePb3.value = spriteData.Piece;
				}
				State3Controller.SetSelectedIndex(1);
			}
		}
	}

	public void OnClickItem1()
	{
		// A fresh record is built for the clicked sprite, so the shared display record is left as
		// it is. Zeroing curNeedComposeSpriteNum cancels a compose that is half done.
		SpriteData spriteData = new SpriteData();
		spriteData.SpriteNum = Sprite1Num;
		m_ui.UpdateAttr(spriteData);
		ClickState.SetSelectedIndex(1);
		m_ui.curNeedComposeSpriteNum = 0;
		// StarUp1 works as a two-click confirm: 0 only refreshes, 1 arms it by moving to 2, and 2
		// carries out the star-up.
		switch (StarUp1.selectedIndex)
		{
		case 0:
			m_ui.RefreshItemState();
			break;
		case 1:
		{
			m_ui.RefreshItemState();
			StarUp1.SetSelectedIndex(2);
			break;
		}
		case 2:
		{
			spriteData.Stage++;
			GameUtils.PlayUiEffect(ref m_ui.m_StarUpeff);
			// Pieces pay first and the shortfall comes out of item 70706310. For example, Piece 3
			// with a StarCount of 5 gives -2, so Piece becomes 0 and a held count of 4 drops to 2,
			// while Piece 7 simply becomes 2.
			int num = spriteData.Piece - Sprite1StarCount;
			if (num < 0)
			{
				spriteData.Piece = 0;
				int itemCount = GameUtils.ItemMgr.GetItemCount(70706310);
				itemCount -= Mathf.Abs(num);
				GameUtils.ItemMgr.SetItemCount(70706310, itemCount);
			}
			else if (num >= 0)
			{
				spriteData.Piece = num;
			}
			// After the refreshes the method calls itself so the attribute view shows the new
			// stage, then reports the stage achievement. The nested call branches on StarUp1 as it
			// stands after these refreshes.
			m_ui.RefreshAllItem();
			m_ui.RefreshItemState();
			m_ui.RefreshText();
			OnClickItem1();
			Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteStage);
			break;
		}
		}
	}

	public void OnClickItem2()
	{
		SpriteData spriteData = new SpriteData();
		spriteData.SpriteNum = Sprite2Num;
		m_ui.UpdateAttr(spriteData);
		ClickState.SetSelectedIndex(2);
		m_ui.curNeedComposeSpriteNum = 0;
		switch (StarUp2.selectedIndex)
		{
		case 0:
			m_ui.RefreshItemState();
			break;
		case 1:
		{
			m_ui.RefreshItemState();
			StarUp2.SetSelectedIndex(2);
			break;
		}
		case 2:
		{
			spriteData.Stage++;
			GameUtils.PlayUiEffect(ref m_ui.m_StarUpeff);
			// Same deduction as slot 1, using Sprite2StarCount.
			int num = spriteData.Piece - Sprite2StarCount;
			if (num < 0)
			{
				spriteData.Piece = 0;
				int itemCount = GameUtils.ItemMgr.GetItemCount(70706310);
				itemCount -= Mathf.Abs(num);
				GameUtils.ItemMgr.SetItemCount(70706310, itemCount);
			}
			else if (num >= 0)
			{
				spriteData.Piece = num;
			}
			m_ui.RefreshAllItem();
			m_ui.RefreshItemState();
			m_ui.RefreshText();
			OnClickItem2();
			Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteStage);
			break;
		}
		}
	}

	public void OnClickItem3()
	{
		SpriteData spriteData = new SpriteData();
		spriteData.SpriteNum = Sprite3Num;
		m_ui.UpdateAttr(spriteData);
		ClickState.SetSelectedIndex(3);
		m_ui.curNeedComposeSpriteNum = 0;
		switch (StarUp3.selectedIndex)
		{
		case 0:
			m_ui.RefreshItemState();
			break;
		case 1:
		{
			m_ui.RefreshItemState();
			StarUp3.SetSelectedIndex(2);
			break;
		}
		case 2:
		{
			spriteData.Stage++;
			GameUtils.PlayUiEffect(ref m_ui.m_StarUpeff);
			// Same deduction as slot 1, using Sprite3StarCount.
			int num = spriteData.Piece - Sprite3StarCount;
			if (num < 0)
			{
				spriteData.Piece = 0;
				int itemCount = GameUtils.ItemMgr.GetItemCount(70706310);
				itemCount -= Mathf.Abs(num);
				GameUtils.ItemMgr.SetItemCount(70706310, itemCount);
			}
			else if (num >= 0)
			{
				spriteData.Piece = num;
			}
			m_ui.RefreshAllItem();
			m_ui.RefreshItemState();
			m_ui.RefreshText();
			OnClickItem3();
			Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteStage);
			break;
		}
		}
	}

	/// <summary>
	/// Called through the panel's UnSelect event. Index 0 clears the highlight that the click
	/// handlers set to 1, 2 or 3.
	/// </summary>
	public void UnSelect()
	{
		ClickState.SetSelectedIndex(0);
	}

	public void OnClickCompose1()
	{
		// The first click selects the slot, which zeroes curNeedComposeSpriteNum, and only then
		// records this sprite, so the order matters. A second click on the same slot opens the
		// confirm box.
		if (m_ui.curNeedComposeSpriteNum == Sprite1Num)
		{
			SpriteData tmp = new SpriteData();
			tmp.SpriteNum = Sprite1Num;
			// On confirm the sprite is granted once through SaveManager, its pieces drop by
			// Sprite1StarCount and the panel list is rebuilt. Cancelling changes nothing.
			GameUtils.ShowConfirmBox(string.Format("是否合成{0}", tmp.Name), delegate(bool succ)
			{
				if (succ)
				{
					GameUtils.PlayUiEffect(ref m_ui.m_StarUpeff);
					Singleton<SaveManager>.Instance.GetSprite(tmp.SpriteNum, 1);
					int num = tmp.Piece;
					tmp.Piece = num - Sprite1StarCount;
					m_ui.InitList();
				}
			}, "确定", "取消");
		}
		else
		{
			OnClickItem1();
			m_ui.curNeedComposeSpriteNum = Sprite1Num;
		}
	}

	public void OnClickCompose2()
	{
		if (m_ui.curNeedComposeSpriteNum == Sprite2Num)
		{
			SpriteData tmp = new SpriteData();
			tmp.SpriteNum = Sprite2Num;
			GameUtils.ShowConfirmBox(string.Format("是否合成{0}", tmp.Name), delegate(bool succ)
			{
				if (succ)
				{
					GameUtils.PlayUiEffect(ref m_ui.m_StarUpeff);
					// Same grant and piece deduction as slot 1, using Sprite2StarCount.
					Singleton<SaveManager>.Instance.GetSprite(tmp.SpriteNum, 1);
					int num = tmp.Piece;
					tmp.Piece = num - Sprite2StarCount;
					m_ui.InitList();
				}
			}, "确定", "取消");
		}
		else
		{
			OnClickItem2();
			m_ui.curNeedComposeSpriteNum = Sprite2Num;
		}
	}

	public void OnClickCompose3()
	{
		if (m_ui.curNeedComposeSpriteNum == Sprite3Num)
		{
			SpriteData tmp = new SpriteData();
			tmp.SpriteNum = Sprite3Num;
			GameUtils.ShowConfirmBox(string.Format("是否合成{0}", tmp.Name), delegate(bool succ)
			{
				if (succ)
				{
					GameUtils.PlayUiEffect(ref m_ui.m_StarUpeff);
					Singleton<SaveManager>.Instance.GetSprite(tmp.SpriteNum, 1);
					int num = tmp.Piece;
					// The deduction reads itemData.LevelUpCount at confirm time, from the row of
					// the slot SetData filled last.
					tmp.Piece = num - (int)itemData.LevelUpCount;
					m_ui.InitList();
				}
			}, "确定", "取消");
		}
		else
		{
			OnClickItem3();
			m_ui.curNeedComposeSpriteNum = Sprite3Num;
		}
	}

	public void ResetState()
	{
		// Moves any armed star-up (index 2) back to available (1), so the next click on that slot
		// has to arm it again. Other indexes are left as they are.
		if (StarUp1.selectedIndex == 2)
		{
			StarUp1.SetSelectedIndex(1);
		}
		if (StarUp2.selectedIndex == 2)
		{
			StarUp2.SetSelectedIndex(1);
		}
		if (StarUp3.selectedIndex == 2)
		{
			StarUp3.SetSelectedIndex(1);
		}
	}
}

/*
 * An equipment detail panel shows one item, one equipped slot, or an item next to what it would
 * replace, using the showCtrl pages. The Show overloads only store their data and pick a ShowType.
 * DoShow maps that type to a page and calls Show on the matching ArmorComp children, each given a
 * callback that closes the panel. When slots 7 and 8 are both occupied, both are displayed, and
 * DoRingSelect tells the main ArmorComp which of them the new item targets.
 */
using FairyGUI;

public class EquipPanel : UIBase
{
    private enum ShowType
    {
        Armor,
        CleanArmor,
        Confirm,
        Gamble,
        Slot,
        Both,
        Ring,
    }

    private Controller m_showCtrl;
    private Controller m_ringSelect;
    private ArmorComp m_armor;
    private ArmorComp m_slot;
    private ArmorComp m_slot1;

    private ArmorData m_armorData;
    private EquipSlot m_slotData;
    private EquipSlot m_slot1Data;
    private GambleData m_gambleData;

    /// <summary>
    /// Registers ArmorComp through GameUtils for this panel; OnGetComp later casts the armor, slot
    /// and slot1 children to ArmorComp.
    /// </summary>
    public override void SetPackageItemExtension()
    {
        GameUtils.SetPackageItemExtension<EquipPanel, ArmorComp>(this);
    }

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, EffectsMgr.ins.UILoadingTime, UiBgType.Big, string.Empty);

        base.OnGetComp();

        m_showCtrl = mainComp.GetController("showCtrl");
        m_ringSelect = mainComp.GetController("ringSelect");
        m_armor = (ArmorComp)mainComp.GetChild("armor");
        m_slot = (ArmorComp)mainComp.GetChild("slot");
        m_slot1 = (ArmorComp)mainComp.GetChild("slot1");
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.TopLayer;
    }

    public void Show(EquipSlot _slotData)
    {
        m_slotData = _slotData;

        DoShow(ShowType.Slot);
    }

    public void Show(ArmorData _data, bool _cleanShow = false, bool _confirmShow = false)
    {
        m_armorData = _data;

        // The clean and confirm flags take precedence over the equipped-slot check, and clean is
        // checked first.
        if (_cleanShow)
        {
            DoShow(ShowType.CleanArmor);
            return;
        }

        if (_confirmShow)
        {
            DoShow(ShowType.Confirm);
            return;
        }

        // BodyArmors is indexed directly by ArmorType, so every ArmorType must be a valid index
        // there.
        var slot = Singleton<PlayerEquipMgr>.Instance.BodyArmors[m_armorData.ArmorType];
        if (slot.Data != null) //栏位有装备
        {
            // Only type 7 checks slot 8; an item of type 8 whose slot is occupied takes the Both
            // layout against slot 8 alone.
            if (m_armorData.ArmorType == 7) //左手
            {
                var slot1 = Singleton<PlayerEquipMgr>.Instance.BodyArmors[8];
                if (slot1.Data == null) //右手没有装备
                {
                    DoShow(ShowType.Armor);
                }
                else //左右手都有装备
                {
                    // Both occupied slots are kept so the ring layout can show them side by side.
                    m_slotData = slot;
                    m_slot1Data = slot1;

                    DoShow(ShowType.Ring);
                }
            }
            else
            {
                m_slotData = slot;

                DoShow(ShowType.Both);
            }
        }
        else //栏位没有装备
        {
            DoShow(ShowType.Armor);
        }
    }

    public void Show(GambleData _data)
    {
        m_gambleData = _data;

        DoShow(ShowType.Gamble);
    }

    private void DoShow(ShowType _type)
    {
        switch (_type)
        {
            case ShowType.Armor:
                // Page 0 serves the single-item views (armor, clean, confirm, gamble), 1 an
                // equipped slot, 2 an item plus its current slot, and 3 the ring pair.
                m_showCtrl.SetSelectedIndex(0);

                m_armor.Show(m_armorData, ArmorShowType.Equip, () =>
                {
                    Close(10f);
                });
                break;
            case ShowType.CleanArmor:
                m_showCtrl.SetSelectedIndex(0);

                m_armor.Show(m_armorData, ArmorShowType.Empty, () =>
                {
                    Close(10f);
                });
                break;
            case ShowType.Confirm:
                m_showCtrl.SetSelectedIndex(0);

                m_armor.Show(m_armorData, ArmorShowType.Confirm, () =>
                {
                    Close(10f);
                });
                break;
            case ShowType.Gamble:
                m_showCtrl.SetSelectedIndex(0);

                m_armor.Show(m_gambleData, () =>
                {
                    Close(0f);
                });
                break;
            case ShowType.Slot:
                m_showCtrl.SetSelectedIndex(1);

                m_slot.Show(m_slotData.Data, ArmorShowType.Unequip, () =>
                {
                    Close(10f);
                }, m_slotData.Slot);
                break;
            case ShowType.Both:
                m_showCtrl.SetSelectedIndex(2);

                m_armor.Show(m_armorData, ArmorShowType.Equip, () =>
                {
                    Close(10f);
                });
                // In the Both layout the current slot is shown in Empty mode beside the item being
                // equipped.
                m_slot.Show(m_slotData.Data, ArmorShowType.Empty, () =>
                {
                    Close(10f);
                });
                break;
            case ShowType.Ring:
                m_showCtrl.SetSelectedIndex(3);

                m_armor.Show(m_armorData, ArmorShowType.Equip, () =>
                {
                    Close(10f);
                });
                m_slot.Show(m_slotData.Data, ArmorShowType.Ring, () =>
                {
                    Close(10f);
                }, -1, () =>
                {
                    DoRingSelect(true);
                });
                m_slot1.Show(m_slot1Data.Data, ArmorShowType.Ring, () =>
                {
                    Close(10f);
                }, -1, () =>
                {
                    DoRingSelect(false);
                });

                // The left ring, slot 7, is selected by default each time the ring layout opens.
                DoRingSelect(true);
                break;
        }
    }

    private void DoRingSelect(bool _left)
    {
        // Page 0 marks the left ring and page 1 the right, and the main component is told to
        // target slot 7 or 8 to match.
        m_ringSelect.SetSelectedIndex(_left ? 0 : 1);
        m_armor.SetRingIndex(_left ? 7 : 8);
    }
}

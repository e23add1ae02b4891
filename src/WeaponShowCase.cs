/*
 * Shows an owned weapon of one type as a clickable pedestal that equips it. On room load it drops
 * the owned weapon of SelfType as an item at its own position, unless that type is already
 * equipped. The DoDrop event hands back the spawned object, which is adopted as m_child, and the
 * villager setup then runs with NPC row 100 to build the button panel. ResetWpnShow rebuilds the
 * display, and a click equips the weapon and removes the panel.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 武器展示澚
/// </summary>
public class WeaponShowCase : Villager
{
    [SerializeField]
    private int SelfType;

    private GameObject m_child;
    private WeaponData m_data;

    /// <summary>
    /// Handlers are registered in Awake and removed in OnDestroy, so events reach only live
    /// showcases.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        RegisterAllMessages();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnregisterAllMessages();
    }

    /// <summary>
    /// Skips Villager.Start, so no NPC data, panel or registration exists until SetChild runs.
    /// </summary>
    protected override void Start()
    {
        m_child = null;
    }

    private void RegisterAllMessages()
    {
        vp_GlobalEvent.Register("RoomLoadFinish", GetData);
        vp_GlobalEvent<int>.Register("ResetWpnShow", Refresh);
        vp_GlobalEvent<GameObject,int>.Register("DoDrop", SetChild);
    }

    private void UnregisterAllMessages()
    {
        vp_GlobalEvent.Unregister("RoomLoadFinish", GetData);
        vp_GlobalEvent<int>.Unregister("ResetWpnShow", Refresh);
        vp_GlobalEvent<GameObject,int>.Unregister("DoDrop", SetChild);
    }

    private void GetData()
    {
        // m_data stays set from this lookup, and SetChild later matches drops against its WpnId.
        if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns.TryGetValue(SelfType, out m_data))
        {
            if (Singleton<PlayerEquipMgr>.Instance.CurWpn.Type != SelfType)
            {               
                    ItemCollect.DoDrop(new ItemInfo(int.Parse(m_data.WpnId), 1), transform.position, transform.position, false, false, false, false);
            }
        }
    }

    /// <summary>
    /// Only the showcase whose SelfType matches reacts, and its old weapon object is destroyed
    /// before the new drop.
    /// </summary>
    private void Refresh(int _type)
    {
        if (SelfType != _type)
        {
            return;
        }

        if (m_child != null)
        {
            Destroy(m_child);
            m_child = null;
        }
        GetData();
    }

    private void SetChild(GameObject _child, int _id)
    {
        // Drops are announced to every showcase; only the one whose weapon id matches adopts the
        // object.
        if (m_data == null)
            return;
        if (int.Parse(m_data.WpnId) == _id)
        {
            if (m_child != null)
            {
                Destroy(m_child);
                m_child = null;
            }
            m_child = _child;

            if (m_CharObj != null)
            {
                Destroy(m_CharObj);
            }
            m_CharObj = null;

            // Sets NPC row 100 and runs the full villager setup now that the weapon is known.
            id = 100;
            base.Start();

            LoadeWeapon();
        }
    }

    private void LoadeWeapon()
    {
        // Parents the drop to the showcase, scales its "weapon" panel by 0.01, and shows the icon
        // from the weapon's Items row with an empty title.
        m_child.transform.parent = transform;
        Transform weaponObj = m_child.transform.Find("weapon");
        if (weaponObj)
        {
            weaponObj.transform.localScale *= 0.01f;
            var panel = weaponObj.GetComponent<UIPanel>();
            GComponent ui = panel.ui;
            var icon = ui.GetChild("icon");
            m_effectHolder = ui.GetChild("effectHolder").asGraph;
            CSV.Items.line item = CSV.Items.getline(m_data.WpnId);

            icon.asLoader.url = IconManager.GetUrlByFairyAtals(item.atlas, item.icon);
            ui.GetChild("title").text = string.Empty;
        }
    }

    /// <summary>
    /// Every button equips the same weapon, and the method returns false.
    /// </summary>
    protected override bool Click(NpcItem npcItem)
    {
        Singleton<PlayerEquipMgr>.Instance.ChangeWpn(new WeaponData(m_data.WpnId));
        if (m_CharObj != null)
        {
            Destroy(m_CharObj);
        }
        return false;
    }

    /// <summary>
    /// Works like Villager.Show but ignores FsmControl, and does nothing once a click has destroyed
    /// the panel.
    /// </summary>
    public override void Show()
    {
        if (m_CharObj != null)
        {
            if (istag && !isShow)
            {
                for (int i = 0, e = npcItemClick.Count; i < e; ++i)
                {
                    if (IsUse(npcItemClick[i].id))
                    {
                        npcItemClick[i].button.enabled = true;
                    }
                    else
                    {
                        npcItemClick[i].button.enabled = false;
                    }
                    var inx = i;
                    npcItemClick[inx].m_Show.Play(() => {
                        npcItemClick[inx].m_Breathe.Play(-1, 0, null);
                    });
                }
                m_TagCtrl.SetSelectedIndex(0);
                m_typeCtrl.SetSelectedIndex(npcItemLen);
                isShow = true;
            }
        }
    }
}

/*
 * An NPC for BonusCollect scenes that offers its buttons only when no bonus round is running or
 * the last one failed, and that starts the bonus map when a click is not handled by the base
 * class.
 */
using UnityEngine;
using FairyGUI;
public class Slime : Villager
{
    /// <summary>
    /// Re-read on every access, and null in any scene that is not a BonusCollect.
    /// </summary>
    private BonusCollect m_map => GameUtils.Scene as BonusCollect;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Show()
    {
        if (m_map != null) {
            if (m_map.Status == BonusStatus.None || m_map.Status == BonusStatus.Fail) {
                base.Show();
            }
        }
    }

    protected override bool Click(NpcItem npcItem)
    {
        // Whatever the base class returns, this override returns false.
        bool rst = base.Click(npcItem);
        if (!rst)
        {
            Close();
            m_map.BonusMapInit();
        }
        return false;
    }
}

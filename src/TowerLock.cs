/*
 * A lock on the tower door. Start shows either the lock or the door effect, depending on whether
 * Tower_1_1 is unlocked in the guide save. The "PlayTowerLock" event plays the lock effect, hides
 * the lock, shows the door effect two seconds later, and then unsubscribes so the sequence runs
 * once.
 */
using UnityEngine;
using FairyGUI;
/// <summary>
/// 通关1-1本星的枷锁活动
/// </summary>
public class TowerLock : MonoBehaviour
{
    public UIPanel m_uiPanel;

    public GameObject m_Lock;

    public GameObject m_DoorEff;
    /// <summary>
    /// A wrapper that plays the "VFX_Suo" effect inside the panel's "holder" graph.
    /// </summary>
    private FguiWrapper m_suo;
    void Start()
    {
        m_uiPanel.transform.localScale = Vector3.one * 0.012f;

        m_suo = new FguiWrapper(m_uiPanel.ui.GetChild("holder").asGraph, "VFX_Suo");

        vp_GlobalEvent.Register("PlayTowerLock", PlayEff);

        if (GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
        {
            m_Lock.gameObject.SetActive(false);
            m_DoorEff.gameObject.SetActive(true);
        }
        else
        {
            m_Lock.gameObject.SetActive(true);
            m_DoorEff.gameObject.SetActive(false);
        }
        
    }
    private void PlayEff()
    {
        GameUtils.PlayUiEffect(ref m_suo);
        // Unity's object truthiness skips a destroyed lock; the timer callback checks again
        // because the door effect may be destroyed during the two-second wait.
        if (m_Lock)
        {
            m_Lock.SetActive(false);
        }
        Timer.Instance.Add(2f, 0, () => { if (m_DoorEff) { m_DoorEff.SetActive(true); } });

        vp_GlobalEvent.Unregister("PlayTowerLock", PlayEff);
    }


}
